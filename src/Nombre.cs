/*
 * Holds a razon_social string alongside first, second and last name parts; nothing here requires
 * either form to be filled, and unset parts stay null.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Nombre
    {
        public string razon_social { get; set; }
        public string primer_nombre { get; set; }
        public string segundo_nombre { get; set; }
        public string apellido { get; set; }
    }
}
