/*
 * Buyer data: int type codes, a long identificacion, contact strings, a Nombre, location strings
 * and a rut record.
 */
namespace belritro
{
    class Informacion_Adquiriente
    {
        public int tipo_contribuyente { get; set; }
        public int tipo_regimen { get; set; }
        public int tipo_identificacion { get; set; }
        /// <summary>
        /// identificacion is a long, so leading zeros and non-digit characters cannot be kept; the
        /// vp and ds variants store it as a string.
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
