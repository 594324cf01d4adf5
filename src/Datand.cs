/*
 * Wraps an array of Nota_Debito with one Generalidades block for the whole array.
 */
namespace belritro
{
    class Datand
    {
        public Nota_Debito[] nota_debito { get; set; }
        public Generalidades generalidades { get; set; }
    }
}
