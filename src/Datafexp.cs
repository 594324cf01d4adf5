/*
 * Wraps Factexp invoices with one Generalidades block; Datafexpvp differs only in that block.
 */
namespace belritro
{
    class Datafexp
    {
        public Factexp[] facturas { get; set; }
        public Generalidades generalidades { get; set; }
    }
}
