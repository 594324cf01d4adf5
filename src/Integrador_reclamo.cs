/*
 * Same fields as Integrador plus a webhook string, but declared without public, so it is visible
 * only inside this assembly.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Integrador_Reclamo
    {
        public string nombre { get; set; }
        public string webhook { get; set; }
        public string tipo { get; set; }
    }

}
