/*
 * Same party shape as Informacion_Mandante, except that identificacion is a string, so the value
 * is carried as text exactly as given.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace belritro
{
    class Informacion_Mandantevp
    {
        /// <summary>
        /// The three type fields are ints and read as 0 when never assigned, while every
        /// reference-typed property stays null.
        /// </summary>
        public int tipo_contribuyente { get; set; }
        public int tipo_regimen { get; set; }
        public int tipo_identificacion { get; set; }
        public string identificacion { get; set; }
        public string correo_electronico { get; set; }
        public string numero_movil { get; set; }
        public Nombre nombre { get; set; }
        public string departamento { get; set; }
        public string zona { get; set; }
        public string ciudad { get; set; }
        public string direccion { get; set; }
        public string pais { get; set; }
        public rut RUT { get; set; }
        public Contrato[] contratos { get; set; }
    }
}
