/*
 * Bundles an Inf_Moneda with a Valor_Total_Moneda; both stay null until assigned.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Moneda
    {
       public Inf_Moneda inf_moneda { get; set; }
       public Valor_Total_Moneda valor_total_moneda { get; set; }
    }
}
