/*
 * Field for field the same as Informacion_Adquiriente, but kept as a separate type.
 */
namespace belritro
{
    class Informacion_AdquirienteNC
    {
        public int tipo_contribuyente { get; set; }
        public int tipo_regimen { get; set; }
        public int tipo_identificacion { get; set; }
        /// <summary>
        /// identificacion is a long, so it holds digits only with no leading zeros, unlike the
        /// string in Informacion_Adquirientevp.
        /// </summary>
        public long identificacion { get; set; }
        public string correo_electronico { get; set; }
        public string numero_movil { get; set; }
        public Nombre nombre { get; set; }
        public string departamento { get; set; }
        public string zona { get; set; }
        public string ciudad { get; set; }
        public string direccion { get; set; }
        public string pais { get; set; }
        public rut RUT { get; set; }
    }
}
