/*
 * An invoice line like Detalle_Facturavp, but with fecha_compra and codigo_forma_compra added and
 * with no valores_unitarios.
 */
namespace belritro
{
	class Detalle_Facturads
	{
		public int numero_linea { get; set; }
		public decimal cantidad { get; set; }
		public string unidad_de_cantidad { get; set; }
		public string valor_unitario { get; set; }
		public string descripcion { get; set; }
		public string nota_detalle { get; set; }
		/// <summary>
		/// fecha_compra is a string, so this type checks no date format.
		/// </summary>
		public string fecha_compra { get; set; }
		/// <summary>
		/// codigo_forma_compra is a plain int code, and no range is enforced on it here.
		/// </summary>
		public int codigo_forma_compra { get; set; }
		public string marca { get; set; }
		public string modelo { get; set; }
		public Codificacion_Estandar codificacion_estandar { get; set; }
		public Regalo regalo { get; set; }
		public Cargo_Descuento cargo_descuento { get; set; }
		public Impuestos_Detalle impuestos_detalle { get; set; }
		public Retencion_Detalle[] retenciones_detalle { get; set; }
		public string valor_total_detalle_con_cargo_descuento { get; set; }
		public string valor_total_detalle { get; set; }
	}
}
