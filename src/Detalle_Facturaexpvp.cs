/*
 * A line shape matching Detalle_Facturavp minus nota_detalle: a decimal quantity, codes, a Regalo,
 * a Cargo_Descuento, tax, retentions, Valores_Unitariosvp and two string totals.
 */
namespace belritro
{
	class Detalle_Facturaexpvp
	{
		public int numero_linea { get; set; }
		public decimal cantidad { get; set; }
		public string unidad_de_cantidad { get; set; }
		public string valor_unitario { get; set; }
		public string descripcion { get; set; }
		public string marca { get; set; }
		public string modelo { get; set; }
		public Codificacion_Estandar codificacion_estandar { get; set; }
		public Regalo regalo { get; set; }
		public Cargo_Descuento cargo_descuento { get; set; }
		public Impuestos_Detalle impuestos_detalle { get; set; }
		/// <summary>
		/// retenciones_detalle is an array, so a line can list several retentions or none.
		/// </summary>
		public Retencion_Detalle[] retenciones_detalle { get; set; }
		public Valores_Unitariosvp valores_unitarios { get; set; }
		public string valor_total_detalle_con_cargo_descuento { get; set; }
		public string valor_total_detalle { get; set; }
	}
}
