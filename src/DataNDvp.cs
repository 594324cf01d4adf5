/*
 * Wraps an array of Nota_Debitovp with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class DataNDvp
    {
        public Nota_Debitovp[] nota_debito { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
