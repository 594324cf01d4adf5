/*
 * Wraps an array of Factmandvp with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class Datamanvp
    {
        public Factmandvp[] facturas { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
