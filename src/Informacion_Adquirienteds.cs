/*
 * Buyer data that extends the Informacion_Adquirientevp fields with an int procedencia, a
 * codigo_postal and a detalles_tributarios string; identificacion is a string here.
 */
namespace belritro
{
    class Informacion_Adquirienteds
    {
        public int tipo_contribuyente { get; set; }
        public int tipo_regimen { get; set; }
        public int tipo_identificacion { get; set; }
        public string identificacion { get; set; }
        public int procedencia { get; set; }
        public string correo_electronico { get; set; }
        public string numero_movil { get; set; }
        public Nombre nombre { get; set; }
        /// <summary>
        /// Places appear in pairs, nombre_departamento and departamento, nombre_ciudad and ciudad,
        /// nombre_pais and pais, and nothing here checks that each pair agrees.
        /// </summary>
        public string nombre_departamento { get; set; }
        public string departamento { get; set; }
        public string zona { get; set; }
        public string nombre_ciudad { get; set; }
        public string ciudad { get; set; }
        public string direccion { get; set; }
        public string codigo_postal { get; set; }
        public string nombre_pais { get; set; }
        public string pais { get; set; }
        public rut RUT { get; set; }
        public string detalles_tributarios { get; set; }        
    }
}
