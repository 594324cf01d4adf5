/*
 * Public pair of string fields, a name and a type, with no behavior of its own.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    public class Integrador
    {
        public string nombre { get; set; }
        public string tipo { get; set; }
    }
}
