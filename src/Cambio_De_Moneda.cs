/*
 * Pairs a fecha_cambio string with an array of Moneda entries.
 */
using RestSharp;

namespace belritro
{
    class Cambio_De_Moneda
    {
        public string fecha_cambio { get; set; }
        public Moneda[] monedas { get; set; }
    }
}
