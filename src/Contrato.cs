/*
 * Holds a contract's numero, fecha and tipo, all as plain strings.
 */
using RestSharp;

namespace belritro
{
    class Contrato
    {
        public string numero { get; set; }
        public string fecha { get; set; }
        public string tipo { get; set; }
    }
}
