/*
 * An invoice-level discount entry: an int code, then percentage, base and total as strings.
 */
namespace belritro
{
    class Descuentos
    {
        public int codigo_descuento { get; set; }
        public string porcentaje_descuento { get; set; }
        public string valor_base_calculo_descuento { get; set; }
        public string valor_total_descuento { get; set; }
    }
}
