/*
 * Holds fecha_cambio, codigo and valor_base_trm as plain strings, with no conversion.
 */
using RestSharp;

namespace belritro
{
    class Cambio_De_Monedavp
    {
        public string fecha_cambio { get; set; }
        public string codigo { get; set; }
        public string valor_base_trm { get; set; }
    }
}
