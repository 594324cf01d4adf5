/*
 * Buyer data like Informacion_Adquiriente, but with identificacion as a string and added
 * nombre_departamento, nombre_ciudad and nombre_pais fields.
 */
namespace belritro
{
    class Informacion_Adquirientevp
    {
        public int tipo_contribuyente { get; set; }
        public int tipo_regimen { get; set; }
        public int tipo_identificacion { get; set; }
        /// <summary>
        /// A string identificacion keeps leading zeros and non-digit characters that the long in
        /// Informacion_Adquiriente could not hold.
        /// </summary>
        public string identificacion { get; set; }
        public string correo_electronico { get; set; }
        public string numero_movil { get; set; }
        public Nombre nombre { get; set; }
        public string nombre_departamento { get; set; }
        public string departamento { get; set; }
        public string zona { get; set; }
        public string nombre_ciudad { get; set; }
        public string ciudad { get; set; }
        public string direccion { get; set; }
        public string nombre_pais { get; set; }
        public string pais { get; set; }
        public rut RUT { get; set; }
    }
}
