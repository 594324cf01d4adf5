/*
 * Groups a currency code with two values, all stored as strings, so no numeric parsing or rounding
 * happens in this class.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace belritro
{
    class Inf_Moneda
    {
        public string codigo { get; set; }
        public string valor_minimo { get; set; }
        public string valor_base_trm { get; set; }
    }
}
