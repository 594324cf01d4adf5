/*
 * Wraps an array of Facturasds with one Generalidadesvp block for the whole array.
 */
namespace belritro
{
    class Datafacds
    {
        public Facturasds[] facturas { get; set; }
        public Generalidadesvp generalidades { get; set; }
    }
}
