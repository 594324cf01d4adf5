/*
 * Wraps an array of Factcont with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class Datafco
    {
        public Factcont[] facturas { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
