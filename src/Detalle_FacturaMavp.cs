/*
 * An invoice line with a decimal quantity and unit, notes, brand, model, Codificacion_Estandar, a
 * Regalo, a Cargo_Descuento, one tax entry, its Dato_Mandante, retentions and per-unit values.
 */
namespace belritro
{
	class Detalle_FacturaMavp
	{
		public int numero_linea { get; set; }
		/// <summary>
		/// cantidad is decimal here, so fractional quantities such as 2.5 fit, unlike the int in
		/// Detalle_FacturaMa.
		/// </summary>
		public decimal cantidad { get; set; }
		public string unidad_de_cantidad { get; set; }
		public string valor_unitario { get; set; }
		public string descripcion { get; set; }
		public string nota_detalle { get; set; }
		public string marca { get; set; }
		public string modelo { get; set; }
		public Codificacion_Estandar codificacion_estandar { get; set; }
		public Regalo regalo { get; set; }
		public Cargo_Descuento cargo_descuento { get; set; }
		public Impuestos_Detalle impuestos_detalle { get; set; }
		public Dato_Mandante datos_mandante { get; set; }
		public Retencion_Detalle[] retenciones_detalle { get; set; }
		public Valores_Unitariosvp valores_unitarios { get; set; }
		public string valor_total_detalle_con_cargo_descuento { get; set; }
		public string valor_total_detalle { get; set; }
	}
}
