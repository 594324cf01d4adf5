using RestSharp;

namespace belritro
{
    /// <summary>
    /// Carries one string in Relleno; nothing else is shown for this type.
    /// </summary>
    class Cadena
    {
        public string Relleno { get; set; }
    }
}
