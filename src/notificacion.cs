/*
 * Public notification settings; es_automatico is a string, not a bool, so any flag value travels
 * as text and is never checked here.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace belritro
{
    public class Notificacion
    {
        public string es_automatico { get; set; }
        public string correo_obligado { get; set; }
        public string asunto { get; set; }
        public string con_copia { get; set; }
    }
}
