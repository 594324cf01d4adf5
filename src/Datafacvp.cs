/*
 * Wraps an array of Facturasvp with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class Datafacvp
    {
        public Facturasvp[] facturas { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
