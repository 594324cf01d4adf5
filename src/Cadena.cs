using RestSharp;

namespace belritro
{
    /// <summary>
    /// Carries one string in Relleno.
    /// </summary>
    class Cadena
    {
        public string Relleno { get; set; }
    }
}
