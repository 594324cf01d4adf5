/*
 * Wraps an array of Nota_Creditods with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class DataNCds
    {
        public Nota_Creditods[] nota_credito { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
