/*
 * Five strings, including tipo_contingencia and codigo_tipo_contingencia, which nothing here keeps
 * consistent.
 */
namespace belritro
{
    class Informacion_Factura_Contingencia
    {
		public string id_factura_contingencia { get; set; }
		public string copia_factura { get; set; }
		public string fecha_contingencia { get; set; }


		public string tipo_contingencia { get; set; }
		public string codigo_tipo_contingencia { get; set; }	



	}
}
