/*
 * Wraps an array of Nota_Creditovp with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class DataNCvp
    {
        public Nota_Creditovp[] nota_credito { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
