/*
 * A line shape with a decimal quantity and unit, notes, brand, model, Codificacion_Estandar, a
 * Cargo_Descuento, one tax entry, retentions and both totals; it has no Regalo or
 * valores_unitarios.
 */
namespace belritro
{
	class Detalle_FacturaNCds
	{
		public int numero_linea { get; set; }
		public decimal cantidad { get; set; }
		public string unidad_de_cantidad { get; set; }
		public string valor_unitario { get; set; }
		public string descripcion { get; set; }
		public string nota_detalle { get; set; }
		public string marca { get; set; }
		public string modelo { get; set; }
		public Codificacion_Estandar codificacion_estandar { get; set; }
		public Cargo_Descuento cargo_descuento { get; set; }
		public Impuestos_Detalle impuestos_detalle { get; set; }
		public Retencion_Detalle[] retenciones_detalle { get; set; }
		public string valor_total_detalle_con_cargo_descuento { get; set; }
		public string valor_total_detalle { get; set; }
	}
}
