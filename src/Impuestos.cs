/*
 * One tax total: an int codigo_impuesto with percentage, base and total amount as strings.
 */
namespace belritro
{
    class Impuestos
    {
        public int codigo_impuesto { get; set; }
        public string porcentaje_impuesto { get; set; }
        public string valor_base_calculo_impuesto { get; set; }
        public string valor_total_impuesto { get; set; }
    }
}
