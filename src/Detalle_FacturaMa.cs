/*
 * An invoice line that also carries a Regalo, a Cargo_Descuento, one tax entry, the Dato_Mandante
 * it belongs to, retentions, and totals before and after discount as strings.
 */
namespace belritro
{
	class Detalle_FacturaMa
	{
	    public int numero_linea { get; set; }
	    public int cantidad { get; set; }
        public string valor_unitario { get; set; }
        public string descripcion { get; set; }
        public Regalo regalo { get; set; }
        public Cargo_Descuento cargo_Descuento { get; set; }
        public Impuestos_Detalle impuestos_detalle { get; set; }
        public Dato_Mandante datos_mandante { get; set; }
        public Retencion_Detalle[] retencion_detalles { get; set; }
        /// <summary>
        /// valores_unitarios is an array here, whereas Detalle_FacturaMavp holds a single
        /// Valores_Unitariosvp.
        /// </summary>
        public Valores_Unitariosvp[] valores_unitarios { get; set; }
        public string valor_total_detalle_con_descuento { get; set; }
        public string valor_total_detalle { get; set; }
	}
}
