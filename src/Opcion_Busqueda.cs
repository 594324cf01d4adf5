/*
 * Search filter with a reception date range, a document number and a uniqid; the dates are plain
 * strings, so their format is whatever the caller writes.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace belritro
{
    class Opcion_Busqueda
    {
        public string fecha_recepcion_desde { get; set; }
        public string fecha_recepcion_hasta { get; set; }
        public string numero_documento { get; set; }
        public string uniqid { get; set; }
    }
}
