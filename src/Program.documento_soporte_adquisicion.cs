/*
 * Turns a set of delimited text sections into one support-document object graph, serializes it to
 * JSON and posts it as a hand-built multipart body with a bearer token. The sections are parsed
 * one after another into facturas[0] or generalidades. Single objects split on '|' and then '='.
 * Lists split on ';', then '|', then '='. Invoice lines also take per-line withholdings split on
 * '!'. A failed conversion in a field is appended to log.txt and parsing goes on, while an
 * exception during sending goes to ErrorDll.json and yields an empty result. Every call also
 * appends the built JSON to json.txt, and all three files are resolved against the process's
 * current directory.
 */
using System;
using RestSharp;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Gma.QrCodeNet.Encoding;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using System.Windows.Forms;
using Spire.Pdf.Texts;
using Spire.Pdf.Security;
using System.Security.Cryptography;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Security.Policy;
using System.Data.SqlTypes;
using Gma.QrCodeNet.Encoding.Windows.Render;
using static System.Net.WebRequestMethods;
using System.Net.Http.Headers;
using RestSharp.Serialization.Xml;
using Spire.Pdf.Annotations;
using Spire.Pdf.Exporting.Text;
using RestSharp.Extensions;
using RestSharp.Authenticators;
using System.Diagnostics.CodeAnalysis;




namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Builds the support document from delimited text sections, posts it to the e-invoicing
        /// API and returns the raw response body. Any section whose value is "N/A" is skipped and
        /// keeps its defaults. Single-object sections are '|'-separated key=value pairs with a
        /// trailing '|'. List sections are ';'-separated records with a trailing ';'.
        /// </summary>
        public string documento_soporte_adquisicion(string urlp, string token, string documento_obligado, string encabezado, string notas,string informacion_adquiriente, string nombre,string detalle_factura,
            string descuentos, string retenciones, string recargos, string retenciones_detalle, string impuestos, string valor_factura, string generalidades, string resp_calidades_atributos,
            string usuario_aduanero, string testid, string cambio_de_moneda)
        {




          

            // A non-empty test set id switches the target URL to the habilitation endpoint and
            // adds a testSetId part to the body. An empty id keeps the caller's urlp.
            if (testid!="")
            {
                // The habilitation address goes through urlServicio, and the result replaces urlp,
                // so the caller's URL is not used whenever testid is non-empty. A null testid also
                // compares unequal to "" and takes this path.
                urlp = urlServicio("https://servicios-habilitacion.example/api/vp/factura_nacional");
            }


            // Only one invoice is ever built, so everything below writes to facturas[0].
            Datafacds documento_soporte = new Datafacds();
            // generalidades sits beside facturas at the root. It is created even when the
            // generalidades section is "N/A", so it serializes as an object with initial values
            // rather than as null.
            documento_soporte.generalidades = new Generalidadesvp();
            // The array has exactly one slot, so facturas.Length is always 1 and every later step
            // writes through facturas[0] without a bounds check.
            documento_soporte.facturas = new Facturasds[1];
            documento_soporte.facturas[0] = new Facturasds();

            // Both objects exist from the start, but their sections create fresh ones when
            // present. These instances are the ones sent only when valor_factura or encabezado is
            // "N/A".
            documento_soporte.facturas[0].valor_factura = new Valor_Facturads();
            documento_soporte.facturas[0].encabezado = new Encabezadods();
            

            // These sub-objects are created up front so the section parsers can assign fields
            // directly. If a section is "N/A", its object is still serialized with default values
            // rather than as null.
            documento_soporte.facturas[0].cambio_de_moneda = new Cambio_De_Monedavp();



            // The buyer object and its RUT must exist before parsing, because the RUT arrays and
            // nombre are written through this path later. When informacion_adquiriente is "N/A",
            // both are sent with only what their classes initialize.
            documento_soporte.facturas[0].informacion_adquiriente = new Informacion_Adquirienteds();
            documento_soporte.facturas[0].informacion_adquiriente.RUT = new rut();

            documento_soporte.generalidades.notificacion = new Notificacion();
            documento_soporte.generalidades.integrador = new Integrador();
            // The two coordinate holders are never recreated later, so the rg_px_qr_* and
            // rg_px_cufe_* keys in generalidades write into these same instances.
            documento_soporte.generalidades.rg_px_cufe = new Rg_coordenadas();
            documento_soporte.generalidades.rg_px_qr = new Rg_coordenadas();




            // Format "codigo=X|fecha_cambio=Y|valor_base_trm=Z|". The loop stops at Length - 1, so
            // the segment after the trailing '|' is dropped. Without that trailing '|', the last
            // pair would be ignored.
            if (cambio_de_moneda!="N/A")
            {
                // For example, "codigo=USD|fecha_cambio=F|valor_base_trm=4000.00|" splits into
                // four parts, and the loop visits the first three. A null section also passes the
                // "N/A" test and throws NullReferenceException at Split, outside any try, which
                // aborts the whole call; the same holds for every section below.
                string[] partescambiomoneda = cambio_de_moneda.Split('|');
                for (int k = 0; k < partescambiomoneda.Length - 1; k++)
                {
                    // Only the text between the first and second '=' is used. A value that
                    // contains '=' is cut short, and a pair without '=' throws here because
                    // nothing guards the [1] read.
                    string[] subpartescambiomoneda = partescambiomoneda[k].Split('=');



                    // Keys are matched exactly and case-sensitively. A segment with an unknown key
                    // is skipped, and a repeated key overwrites the earlier value, so the last
                    // occurrence wins.
                    if (subpartescambiomoneda[0] == "codigo")
                    {
                        documento_soporte.facturas[0].cambio_de_moneda.codigo = subpartescambiomoneda[1];
                    }
                    else if (subpartescambiomoneda[0] == "fecha_cambio")
                    {
                        documento_soporte.facturas[0].cambio_de_moneda.fecha_cambio = subpartescambiomoneda[1];
                    }
                    else if (subpartescambiomoneda[0] == "valor_base_trm")
                    {
                        // The rate is stored as the raw text, so whatever number format the caller
                        // uses goes into the JSON unchanged. Nothing here checks that it is
                        // numeric.
                        documento_soporte.facturas[0].cambio_de_moneda.valor_base_trm = subpartescambiomoneda[1];
                    }
                }
            }
            else
            {
                // With no exchange data, the document defaults to pesos with a zero base rate,
                // dated with today's local date as yyyy-MM-dd.
                documento_soporte.facturas[0].cambio_de_moneda.codigo = "COP";
                // The zero rate is written as the text "0.00", the same string form used when the
                // section supplies valor_base_trm itself.
                documento_soporte.facturas[0].cambio_de_moneda.valor_base_trm = "0.00";
                DateTime _localDate = DateTime.Now;
                // DateTime.Now reads the machine's local clock and time zone. Two hosts in
                // different zones can therefore send different dates for the same moment.
                documento_soporte.facturas[0].cambio_de_moneda.fecha_cambio = _localDate.ToString("yyyy-MM-dd");
            }




            // Records are separated by ';' and must end with ';'. For example, "a;b;" splits into
            // 3 parts and yields 2 charges. Within a record, pairs are split on '|' and every
            // segment is read, so no trailing '|' is needed there.
            if (recargos != "N/A")
            {
                // Each record becomes one Recargos object, in the order the records appear in the
                // text, and index j is both the record's position and its array slot.
                string[] partesrecargos = recargos.Split(';');

                // The array size is Length - 1 to match the trailing ';'. An input of just ";"
                // gives an empty array, and an input with no ';' at all gives an empty array too.
                documento_soporte.facturas[0].recargos = new Recargos[partesrecargos.Length - 1];

                for (int j = 0; j < partesrecargos.Length - 1; j++)
                {
                    // Every slot is filled before its pairs are read, so a record with no
                    // recognized keys is still sent as an object with initial values, not as null.
                    documento_soporte.facturas[0].recargos[j] = new Recargos();

                    // For example, "nombre_recargo=Flete|valor_total_recargo=5000.00|" yields
                    // three segments. The last one is empty, so its key is "" and it matches no
                    // branch, which means its missing value is never read.
                    string[] subpartesrecargos = partesrecargos[j].Split('|');

                    for (int a = 0; a < subpartesrecargos.Length; a++)
                    {
                        string[] subsubpartesrecargos = subpartesrecargos[a].Split('=');

                        // The value [1] is read only after the key matches. A matched key with no
                        // '=', such as a bare "nombre_recargo", throws IndexOutOfRangeException
                        // outside the try, and that aborts the method.
                        if (subsubpartesrecargos[0] == "nombre_recargo")
                        {
                            // "N/A" leaves the field at its default. Unknown keys are ignored
                            // silently.
                            if (subsubpartesrecargos[1] != "N/A")
                            {
                                try
                                {
                                    documento_soporte.facturas[0].recargos[j].nombre_recargo = subsubpartesrecargos[1];

                                }
                                catch (Exception ex)
                                {
                                    // log.txt is opened in append mode, which creates it if
                                    // missing, and the using block closes it after each line, so a
                                    // record with several bad fields adds one line per field.
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - recargos nombre_recargo -" + ex);
                                    }
                                }
                            }
                        }


                        else if (subsubpartesrecargos[0] == "porcentaje_recargo")
                        {
                            if (subsubpartesrecargos[1] != "N/A")
                            {
                                try
                                {

                                    // The percentage is kept as text, for example "5.00". No range
                                    // or number check is made, so the receiver sees exactly what
                                    // the caller wrote.
                                    documento_soporte.facturas[0].recargos[j].porcentaje_recargo = subsubpartesrecargos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - recargos porcentaje_recargo -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subsubpartesrecargos[0] == "valor_base_calculo_recargo")
                        {
                            if (subsubpartesrecargos[1] != "N/A")
                            {
                                try
                                {

                                    // The base for the charge is stored as text. It is not
                                    // compared with the invoice totals, so consistency between the
                                    // base, the percentage and valor_total_recargo is left to the
                                    // caller.
                                    documento_soporte.facturas[0].recargos[j].valor_base_calculo_recargo = subsubpartesrecargos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - recargos valor_base_calculo_recargo -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subsubpartesrecargos[0] == "valor_total_recargo")
                        {
                            if (subsubpartesrecargos[1] != "N/A")
                            {
                                try
                                {

                                    // For example, a base of "100000.00" at "5.00" percent
                                    // corresponds to a total of "5000.00". All three values are
                                    // passed as given and are never recomputed here.
                                    documento_soporte.facturas[0].recargos[j].valor_total_recargo = subsubpartesrecargos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - recargos valor_total_recargo -" + ex);
                                    }
                                }
                            }
                        }

                    }
                }

            }



            // Invoice-level withholdings use the same record layout as charges: ';' between
            // records, a trailing ';', and '|' between key=value pairs.
            if (retenciones != "N/A")
            {
                // Invoice-level withholdings use Retencion_Detalle, the same type used per line
                // further down, so both lists accept the keys codigo, porcentaje, valor_base and
                // valor_retenido.
                string[] partesretenciones = retenciones.Split(';');

                // For example,
                // "codigo=06|porcentaje=2.50|valor_base=100000.00|valor_retenido=2500.00|;" builds
                // a one-element array, where 2.50 percent of 100000.00 is the 2500.00 given. The
                // values are not recomputed.
                documento_soporte.facturas[0].retenciones = new Retencion_Detalle[partesretenciones.Length - 1];


                for (int j = 0; j < partesretenciones.Length - 1; j++)
                {
                    // The object is created before its pairs are read, so a withholding record
                    // that names none of the four keys is sent as an object with initial values.
                    documento_soporte.facturas[0].retenciones[j] = new Retencion_Detalle();

                    string[] subpartesretenciones = partesretenciones[j].Split('|');



                    for (int a = 0; a < subpartesretenciones.Length; a++)
                    {

                        string[] subsubpartesretenciones = subpartesretenciones[a].Split('=');
                        if (subsubpartesretenciones[0] == "codigo")
                        {
                            // Convert.ToInt32 accepts leading zeros and surrounding spaces, so
                            // "06" becomes 6 and is serialized as a number. Text with a decimal
                            // point, such as "6.0", throws FormatException, which is then logged.
                            if (subsubpartesretenciones[1] != "N/A")
                            {
                                try
                                {
                                    // If the code is not a valid integer, the exception is logged
                                    // to log.txt and codigo keeps its default value, so parsing of
                                    // the other fields continues.
                                    documento_soporte.facturas[0].retenciones[j].codigo = Convert.ToInt32(subsubpartesretenciones[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                     writer1.WriteLine("Error factura_nacional - retenciones codigo -" + ex);
                                   }  
                                }
                            }
                             
                        }
                        else if (subsubpartesretenciones[0] == "porcentaje")
                        {
                            if (subsubpartesretenciones[1] != "N/A")
                            {
                                try
                                {
                                    // porcentaje stays text, so "2.50" and "2,50" both pass
                                    // through unchanged. Unlike codigo, it cannot fail conversion.
                                    documento_soporte.facturas[0].retenciones[j].porcentaje = subsubpartesretenciones[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - retenciones porcentaje -" + ex);
                                    }
                                }
                            }
                        
                            
                        }
                        else if (subsubpartesretenciones[0] == "valor_base")
                        {
                            if (subsubpartesretenciones[1] != "N/A")
                            {
                                try
                                {
                                    // valor_base is copied as text, in whatever decimal form the
                                    // caller supplies, into this record's valor_base.
                                    documento_soporte.facturas[0].retenciones[j].valor_base = subsubpartesretenciones[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - retenciones valor_base -" + ex);
                                    }
                                }
                            }
                           
                            
                        }
                        else if (subsubpartesretenciones[0] == "valor_retenido")
                        {
                            if (subsubpartesretenciones[1] != "N/A")
                            {
                                try
                                {
                                    // The amount withheld is stored as given. It is not checked
                                    // against porcentaje times valor_base.
                                    documento_soporte.facturas[0].retenciones[j].valor_retenido = subsubpartesretenciones[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - retenciones valor_retenido -" + ex);
                                    }
                                }
                            }
                               
                            
                        }
                    }
                }

            }

    

            // Discounts use the same ';'/'|'/'=' layout as charges and withholdings.
            if (descuentos != "N/A")
            {
                // For example,
                // "codigo_descuento=00|porcentaje_descuento=10.00|valor_base_calculo_descuento=50000.00|valor_total_descuento=5000.00|;"
                // yields one Descuentos with code 0, where 10 percent of 50000.00 is the 5000.00
                // given.
                string[] partesdescuentos = descuentos.Split(';');

                documento_soporte.facturas[0].descuentos = new Descuentos[partesdescuentos.Length - 1];

                for (int j = 0; j < partesdescuentos.Length - 1; j++)
                {
                    // Slots are filled in record order before parsing, so the array length always
                    // equals the number of ';'-terminated records, even if some records are empty.
                    documento_soporte.facturas[0].descuentos[j] = new Descuentos();

                    string[] subpartesdescuentos = partesdescuentos[j].Split('|');

                    for (int a = 0; a < subpartesdescuentos.Length; a++)
                    {
                        string[] subsubpartesdescuentos = subpartesdescuentos[a].Split('=');




                        if (subsubpartesdescuentos[0] == "codigo_descuento")
                        {
                            if (subsubpartesdescuentos[1] != "N/A")
                            {
                                try
                                {
                                    // A code beyond the Int32 range throws OverflowException, and
                                    // non-numeric text throws FormatException. Both are caught and
                                    // logged, and codigo_descuento keeps its initial value.
                                    documento_soporte.facturas[0].descuentos[j].codigo_descuento = Convert.ToInt32(subsubpartesdescuentos[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - descuentos codigo_descuento -" + ex);
                                    }
                                }
                            }
                            
                        }

                        else if (subsubpartesdescuentos[0] == "porcentaje_descuento")
                        {
                            if (subsubpartesdescuentos[1] != "N/A")
                            {
                                try
                                {
                                    // The percentage is stored as text and is not converted, so it
                                    // cannot fail here. A value containing '=' is still cut at
                                    // that character by the earlier split.
                                    documento_soporte.facturas[0].descuentos[j].porcentaje_descuento = subsubpartesdescuentos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - descuentos porcentaje_descuento -" + ex);
                                    }
                                }
                            }
                            
                        }
                        else if (subsubpartesdescuentos[0] == "valor_base_calculo_descuento")
                        {
                            if (subsubpartesdescuentos[1] != "N/A")
                            {
                                try
                                {
                                    // The base for the discount is passed through unchanged and is
                                    // never compared with valor_total_descuento or the line
                                    // totals.
                                    documento_soporte.facturas[0].descuentos[j].valor_base_calculo_descuento = subsubpartesdescuentos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - descuentos valor_base_calculo_descuento -" + ex);
                                    }
                                }
                            }
                            
                        }
                        else if (subsubpartesdescuentos[0] == "valor_total_descuento")
                        {

                            if (subsubpartesdescuentos[1] != "N/A")
                            {
                                try
                                {
                                    // The discount total is kept as text. With "N/A" the field is
                                    // left at its initial value, because this branch writes
                                    // nothing in that case.
                                    documento_soporte.facturas[0].descuentos[j].valor_total_descuento = subsubpartesdescuentos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - descuentos valor_total_descuento -" + ex);
                                    }
                                }
                            }
                           
                        }   
                    }
                }     
            }


          
            // This is a single '|' list with a trailing '|'. The integrador and notificacion
            // objects are recreated here, which overwrites the ones built above.
            if (generalidades != "N/A")
            {
                // For example, "tipo_ambiente_dian=2|rg_tipo=PDF|" splits into three parts, and
                // the loop reads two. A value that itself contains '|' splits into extra segments,
                // which are read as separate keys.
                string[] partesvp = generalidades.Split('|');
                documento_soporte.generalidades.integrador = new Integrador();
                documento_soporte.generalidades.notificacion = new Notificacion();
                

                for (int j = 0; j < partesvp.Length - 1; j++)
                {
                             

                    string[] subpartesvp = partesvp[j].Split('=');

                    


                    // The integrador_* keys write into the nested integrador object. In this
                    // section, "N/A" leaves those fields at their initial values rather than
                    // empty.
                    if (subpartesvp[0] == "integrador_tipo")
                    {
                        if (subpartesvp[1]!="N/A")
                        {
                            try
                            {
                                // The integrator type is stored as text.
                                documento_soporte.generalidades.integrador.tipo = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generelidades integrador tipo -" + ex);
                                }
                            }
                        }  
                    }
                    else if (subpartesvp[0] == "integrador_nombre")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The integrator name is copied as given. Because pairs are split
                                // on '=', a name containing '=' keeps only the part before it.
                                documento_soporte.generalidades.integrador.nombre = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generelidades integrador nombre -" + ex);
                                }
                            }
                        }
                    }
                    else if (subpartesvp[0] == "tipo_ambiente_dian")
                    {
                        if (subpartesvp[1]!="N/A")
                        {
                            try
                            {

                                // If the number is non-numeric, it is logged and the default is
                                // left in place. The API then receives that default environment.
                                documento_soporte.generalidades.tipo_ambiente_dian = Convert.ToInt32(subpartesvp[1]);

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generelidades tipo_ambiente_dian -" + ex);
                                }
                            }
                        }  
                    }
                    else if (subpartesvp[0] == "version")
                    {
                        if (subpartesvp[1]!="N/A")
                        {
                            try
                            {

                                // version is converted like tipo_ambiente_dian. "1.0" throws
                                // FormatException, which is logged, and the initial value is sent
                                // instead.
                                documento_soporte.generalidades.version = Convert.ToInt32(subpartesvp[1]);

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generelidades version -" + ex);
                                }
                            }
                        }  
                    }
                    else if (subpartesvp[0] == "identificador_transmision")
                    {
                        if (subpartesvp[1]!="N/A")
                        {
                            try
                            {

                                // The transmission identifier is copied verbatim. Nothing here
                                // checks that it differs from the one sent on an earlier call.
                                documento_soporte.generalidades.identificador_transmision = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades identificador_transmision -" + ex);
                                }
                            }
                        }
                      
                    }

                    else if (subpartesvp[0] == "rg_tipo")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The format name is stored as given, for example "PDF".
                                documento_soporte.generalidades.rg_tipo = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_tipo -" + ex);
                                }
                            }
                        }
                        else
                        {
                            // "N/A" becomes an empty string instead of being left null, so the key
                            // is serialized with a value.
                            documento_soporte.generalidades.rg_tipo = "";
                        }   
                    }
                    else if (subpartesvp[0] == "rg_base_64")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The value is the path of a file, whose bytes base64 stores as a
                                // Base64 string.
                                documento_soporte.generalidades.rg_base_64 = base64(subpartesvp[1]); 

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_base_64 -" + ex);
                                }
                            }
                        }
                        else
                            documento_soporte.generalidades.rg_base_64 = "";
                    }
                    else if (subpartesvp[0] == "rg_px_qr_x")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The coordinates and size are stored as text. Their units and
                                // range are left to the receiver, and nothing here parses them.
                                documento_soporte.generalidades.rg_px_qr.x = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_px_qr_x -" + ex);
                                }
                            }
                        }  
                    }
                    else if (subpartesvp[0] == "rg_px_qr_y")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The vertical position goes into the same rg_px_qr object created
                                // at the start, alongside x and size.
                                documento_soporte.generalidades.rg_px_qr.y = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_px_qr_y -" + ex);
                                }
                            }
                        }  
                    }
                    else if (subpartesvp[0] == "rg_px_qr_size")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The QR size is stored as text. "N/A" leaves the field untouched.
                                documento_soporte.generalidades.rg_px_qr.size = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_px_qr_size -" + ex);
                                }
                            }
                        }
                          
                    }
                    else if (subpartesvp[0] == "rg_px_cufe_x")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The CUFE position uses its own Rg_coordenadas instance, separate
                                // from the QR coordinates, so setting one never changes the other.
                                documento_soporte.generalidades.rg_px_cufe.x = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_px_cufe_x -" + ex);
                                }
                            }
                        }

                    }
                    else if (subpartesvp[0] == "rg_px_cufe_y")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // rg_px_cufe.y is copied as text.
                                documento_soporte.generalidades.rg_px_cufe.y = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_px_cufe_y -" + ex);
                                }
                            }
                        }  
                    }
                    else if (subpartesvp[0] == "rg_px_cufe_size")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // This is the last coordinate field, and it is copied as text like
                                // the others in this group.
                                documento_soporte.generalidades.rg_px_cufe.size = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades rg_px_cufe_size -" + ex);
                                }
                            }
                        }
                             
                    }
                    else if (subpartesvp[0] == "notificacion_es_automatico")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The flag is kept as text such as "true". It is not parsed the
                                // way cargo_descuento_es_descuento is parsed with
                                // Convert.ToBoolean, so any text is accepted.
                                documento_soporte.generalidades.notificacion.es_automatico = subpartesvp[1];
                                

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades notificacion_es_automatico -" + ex);
                                }
                            }
                        }
                           
                    }
                    else if (subpartesvp[0] == "notificacion_correo_obligado")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // The address is a single string. Several addresses would need a
                                // separator other than '|' or '=', because those characters split
                                // the section.
                                documento_soporte.generalidades.notificacion.correo_obligado = subpartesvp[1];


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades notificacion_correo_obligado -" + ex);
                                }
                            }
                        }
                    }
                    else if (subpartesvp[0] == "asunto")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // asunto has no notificacion_ prefix in its key, yet it is stored
                                // under notificacion like the two keys before it.
                                documento_soporte.generalidades.notificacion.asunto = subpartesvp[1];


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades asunto -" + ex);
                                }
                            }
                        }
                           
                    }
                    else if (subpartesvp[0] == "con_copia")
                    {
                        if (subpartesvp[1] != "N/A")
                        {
                            try
                            {

                                // con_copia is the only notificacion field where "N/A" writes an
                                // empty string instead of leaving the initial value.
                                documento_soporte.generalidades.notificacion.con_copia = subpartesvp[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - generalidades con_copia -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.generalidades.notificacion.con_copia = "";
                        }   
                    }
                }

            }

            
            // Totals are a single '|' list with a trailing '|'. The object is recreated here,
            // replacing the empty one built above.
            if (valor_factura != "N/A")
            {
                // No totals are recomputed or cross-checked here. With valor_base 100000.00 and
                // valor_total_impuesto_1 19000.00, valor_base_mas_impuestos is sent as whatever
                // text the caller gave, such as 119000.00.
                documento_soporte.facturas[0].valor_factura = new Valor_Facturads();

                string[] partesvalorfactura = valor_factura.Split('|');

                for (int j = 0; j < partesvalorfactura.Length - 1; j++)
                {
                    string[] subpartesvalorfactura = partesvalorfactura[j].Split('=');

                    // For the first four keys, "N/A" leaves the field at its initial value. From
                    // valor_base onward, "N/A" writes an empty string instead.
                    if (subpartesvalorfactura[0] == "valor_total_a_pagar")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The amount payable is stored as text and sent unchanged.
                                documento_soporte.facturas[0].valor_factura.valor_total_a_pagar = subpartesvalorfactura[1];


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura  valor_total_a_pagar" + ex);
                                }
                            }
                        }   
                    }
                    else if (subpartesvalorfactura[0] == "valor_total_reterenta")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The income-tax withholding total is copied as given. It is not
                                // summed from the retenciones records parsed earlier.
                                documento_soporte.facturas[0].valor_factura.valor_total_reterenta = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura  valor_total_reteica" + ex);
                                }
                            }

                        }
                    }
                    else if (subpartesvalorfactura[0] == "valor_total_reteiva")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The VAT withholding total is likewise independent of the
                                // retenciones array; the two are not reconciled here.
                                documento_soporte.facturas[0].valor_factura.valor_total_reteiva = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura  valor_total_reteiva" + ex);
                                }
                            }
                        }

                    
                    }
                    else if (subpartesvalorfactura[0] == "valor_base_mas_impuestos")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The base plus taxes is stored as text and sent unchanged.
                                documento_soporte.facturas[0].valor_factura.valor_base_mas_impuestos = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_base_mas_impuestos -" + ex);
                                }
                            }
                        }
                       
                    }
                    else if (subpartesvalorfactura[0] == "valor_base")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The taxable base is copied verbatim into valor_factura.
                                documento_soporte.facturas[0].valor_factura.valor_base = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_base -" + ex);
                                }
                            }
                        }
                        else
                        {
                            // For these totals, "N/A" maps to an empty string rather than leaving
                            // the field unset.
                            documento_soporte.facturas[0].valor_factura.valor_base = "";
                        }
                        
                    }
                    else if (subpartesvalorfactura[0] == "valor_base_calculo_impuestos")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The base used for tax calculation is stored as text and not
                                // derived from the line values.
                                documento_soporte.facturas[0].valor_factura.valor_base_calculo_impuestos = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_base_calculo_impuestos -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].valor_factura.valor_base_calculo_impuestos = "";
                        }
                       
                    }
                    else if (subpartesvalorfactura[0] == "valor_anticipo")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The advance payment is sent as text. With "N/A" it is sent as an
                                // empty string rather than a zero.
                                documento_soporte.facturas[0].valor_factura.valor_anticipo = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_anticipo -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].valor_factura.valor_anticipo = "";
                        }
                       
                    }
                    else if (subpartesvalorfactura[0] == "valor_descuento_total")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The overall discount total is stored as given. It is not summed
                                // from the descuentos records.
                                documento_soporte.facturas[0].valor_factura.valor_descuento_total = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_descuento_total -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].valor_factura.valor_descuento_total = "";
                        }
                       
                    }
                    else if (subpartesvalorfactura[0] == "valor_total_recargos")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // The charges total is not summed from the recargos records, so
                                // both must agree in the input.
                                documento_soporte.facturas[0].valor_factura.valor_total_recargos = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_descuento_total -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].valor_factura.valor_total_recargos = "";
                        }
                        
                    }
                    else if (subpartesvalorfactura[0] == "valor_total_impuesto_1")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // Only the first tax total has a key. There is no
                                // valor_total_impuesto_2 or _3 branch, so such keys are skipped as
                                // unknown.
                                documento_soporte.facturas[0].valor_factura.valor_total_impuesto_1 = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_1 -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].valor_factura.valor_total_impuesto_1 = "";
                        }
                        
                    }
                    else if (subpartesvalorfactura[0] == "total_factura")
                    {
                        if (subpartesvalorfactura[1] != "N/A")
                        {
                            try
                            {

                                // total_factura is copied as text and sent unchanged.
                                documento_soporte.facturas[0].valor_factura.total_factura = subpartesvalorfactura[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura total_factura -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].valor_factura.total_factura = "";
                        }
                       
                    }
                }
            }



            // Tax records use ';' between records with a trailing ';', and '|' between key=value
            // pairs. An "N/A" value becomes 0 or an empty string instead of staying unset.
            if (impuestos != "N/A")
            {
                // For example,
                // "codigo_impuesto=1|porcentaje_impuesto=19.00|valor_base_calculo_impuesto=100000.00|valor_total_impuesto=19000.00|;"
                // builds one Impuestos, where 19 percent of 100000.00 is the 19000.00 given.
                // Nothing recomputes it.
                string[] partesimpuestos = impuestos.Split(';');

                documento_soporte.facturas[0].impuestos = new Impuestos[partesimpuestos.Length - 1];

                for (int j = 0; j < partesimpuestos.Length - 1; j++)
                {
                    // Each record gets its own object before its pairs are read, so the array
                    // never holds null entries.
                    documento_soporte.facturas[0].impuestos[j] = new Impuestos();

                    string[] subpartesimpuestos = partesimpuestos[j].Split('|');

                    for (int a = 0; a < subpartesimpuestos.Length; a++)
                    {
                        string[] subsubpartesimpuestos = subpartesimpuestos[a].Split('=');

                        if (subsubpartesimpuestos[0] == "codigo_impuesto")
                        {
                            if (subsubpartesimpuestos[1] != "N/A")
                            {
                                try
                                {
                                    // "01" becomes 1. Non-numeric text is logged, and the code
                                    // keeps its initial value.
                                    documento_soporte.facturas[0].impuestos[j].codigo_impuesto = Convert.ToInt32(subsubpartesimpuestos[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - impuestos codigo_impuesto -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].impuestos[j].codigo_impuesto = 0;
                            }
                        }

                        else if (subsubpartesimpuestos[0] == "porcentaje_impuesto")
                        {
                            if (subsubpartesimpuestos[1] != "N/A")
                            {
                                try
                                {

                                    // The rate is stored as text, for example "19.00".
                                    documento_soporte.facturas[0].impuestos[j].porcentaje_impuesto = subsubpartesimpuestos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - impuestos porcentaje_impuesto -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].impuestos[j].porcentaje_impuesto = "";
                            }
                        }
                        else if (subsubpartesimpuestos[0] == "valor_base_calculo_impuesto")
                        {
                            if(subsubpartesimpuestos[1] != "N/A")
                            {
                                try
                                {

                                    // The base is copied verbatim into this tax record.
                                    documento_soporte.facturas[0].impuestos[j].valor_base_calculo_impuesto = subsubpartesimpuestos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - impuestos valor_base_calculo_impuesto -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].impuestos[j].valor_base_calculo_impuesto = "";
                            }
                        }
                        else if (subsubpartesimpuestos[0] == "valor_total_impuesto")
                        {
                            if (subsubpartesimpuestos[1] != "N/A")
                            {
                                try
                                {

                                    // The tax amount is stored as text and is not checked against
                                    // the rate and base.
                                    documento_soporte.facturas[0].impuestos[j].valor_total_impuesto = subsubpartesimpuestos[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - impuestos valor_total_impuesto -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].impuestos[j].valor_total_impuesto = "";
                            }
                        }

                    }
                }


            }
            
            // Notes are parsed only when encabezado is present. If encabezado is "N/A", notas is
            // never read.
            if (encabezado != "N/A")
            {


                // The header is rebuilt here, replacing the instance from the start. The nota
                // array and every header field below go into this new object.
                documento_soporte.facturas[0].encabezado = new Encabezadods();




                if (notas != "N/A")
                {

                    // Each note is a '|' list of name:value pairs with a trailing '|', and notes
                    // are separated by ';'. A pair is split on ':', so a value that contains ':'
                    // is cut at the first one.
                    string[] partesnotas = notas.Split(';');
                    int partesnotasintcont = 1;
                    if (partesnotas.Length > 1)
                    {
                        partesnotasintcont = partesnotas.Length - 1;
                    }
                    else
                    {
                        partesnotasintcont = partesnotas.Length;
                    }


                    // The note array always has exactly one entry, starting empty.
                    documento_soporte.facturas[0].encabezado.nota = new string[1];
                    documento_soporte.facturas[0].encabezado.nota[0] = "";

                    string cadena_a_concatenar = "";
                    // The loop stops at Length - 1, so text after the last ';' is ignored. Notes
                    // with no ';' at all, such as "a:1|", leave nota[0] as "".
                    for (int i = 0; i < partesnotas.Length - 1; i++)
                    {
   
                  
                        string[] subpartesnotas = partesnotas[i].Split('|');


                        Cadena notaauxiliar = new Cadena();
                        notaauxiliar.Relleno = "";
                        // Each pass first resets nota[0] to the empty Relleno and then overwrites
                        // it below. Only the value written in the final pass remains.
                        documento_soporte.facturas[0].encabezado.nota[0] = notaauxiliar.Relleno;

                        // One JSON-like pair per key and value; every note's pairs are
                        // gathered, so "a:1|b:2|;c:3|;" produces {'a':'1','b':'2','c':'3'}.
                        string linea_auxiliar = "";
                        string totalconcatenado = "";

                        // Inside a note, the segment after the last '|' is dropped, so a note
                        // written "a:1|b:2" without a trailing '|' keeps only a.
                        for (int j = 0; j < subpartesnotas.Length-1; j++)
                        {
                            // Only the first ':' separates name from value.
                            string[] subsubpartesnotas = subpartesnotas[j].Split(new[] { ':' }, 2);

                            // A pair with no ':' splits into one element, so reading [1] throws
                            // IndexOutOfRangeException outside any try and aborts the whole call.
                            // Single quotes inside a value are copied unescaped.
                            linea_auxiliar = "'" + subsubpartesnotas[0] + "':'" + subsubpartesnotas[1] + "'";

                            // cadena_a_concatenar is declared before the outer loop, so pairs from
                            // earlier notes accumulate. After "a:1|;b:2|;" it holds
                            // "'a':'1','b':'2',".
                            cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";

                        }
                        Cadena notaauxiliar3 = new Cadena();
                        // The trailing comma is removed before wrapping in braces. Notes with no
                        // pairs so far leave cadena_a_concatenar empty, and give "{}".
                        totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                        // ';' is reserved as the note separator, so a literal semicolon travels as
                        // <puntoycoma> and is restored here.
                        documento_soporte.facturas[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");

                     

                     
                    }

                 

                }
                else
                {
                    // When there are no notes, a single empty note is still sent so the field is
                    // present.
                    documento_soporte.facturas[0].encabezado.nota = new string[1];

                    documento_soporte.facturas[0].encabezado.nota[0] = "";
                    Cadena notaauxiliar = new Cadena();
                    notaauxiliar.Relleno = "";
                    documento_soporte.facturas[0].encabezado.nota[0] = notaauxiliar.Relleno;
                    OtrosNotas notasotras = new OtrosNotas();
                }

               



                // Header fields form a '|' list with a trailing '|'.
                string[] partesencabezado = encabezado.Split('|');

                // Header pairs end in '|'. For example, "id_factura=1001|prefijo=SETP|" keeps
                // prefix and number as separate fields, which are never joined here.
                for (int j = 0; j < partesencabezado.Length - 1; j++)
                {


                    string[] subpartesencabezads = partesencabezado[j].Split('=');


                    if (subpartesencabezads[0] == "id_factura")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The invoice number is stored as text, so leading zeros such as
                                // "0001" survive into the JSON.
                                documento_soporte.facturas[0].encabezado.id_factura = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado id_factura -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.id_factura = "";
                        }
                    }
                    else if (subpartesencabezads[0] == "fecha")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The date is copied as given. No format is checked or converted,
                                // so the caller's format reaches the service unchanged.
                                documento_soporte.facturas[0].encabezado.fecha = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado fecha -" + ex);
                                }
                            }
                        } 
                        else
                        {
                            documento_soporte.facturas[0].encabezado.fecha = "";
                        }
                         
                    }
                    else if (subpartesencabezads[0] == "hora")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The time is stored as text, for example "10:15:30". The pair is
                                // split on '=' only, so the colons are kept.
                                documento_soporte.facturas[0].encabezado.hora = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado hora -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.hora = "";
                        }
                    }
                    else if (subpartesencabezads[0] == "moneda")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The currency code is copied as given and is not compared with
                                // cambio_de_moneda.codigo.
                                documento_soporte.facturas[0].encabezado.moneda = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado moneda -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.moneda = "";
                        }
                           
                    }
                    else if (subpartesencabezads[0] == "tipo_factura")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The type is an integer. "N/A" sends 0, and non-numeric text
                                // leaves the initial value after logging.
                                documento_soporte.facturas[0].encabezado.tipo_factura = Convert.ToInt32(subpartesencabezads[1]);
                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado tipo_factura -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.tipo_factura = 0;
                        }
                            
                    }
                    else if (subpartesencabezads[0] == "metodo_de_pago")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // metodo_de_pago has no "N/A" branch that writes a value, so "N/A"
                                // leaves the initial value, unlike tipo_de_pago's default.
                                documento_soporte.facturas[0].encabezado.metodo_de_pago = Convert.ToInt32(subpartesencabezads[1]);

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado tipo_factura -" + ex);
                                }
                            }

                        }                        
                    }
                    else if (subpartesencabezads[0] == "tipo_de_pago")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // Non-numeric text is logged and leaves the initial value. Only an
                                // explicit "N/A" triggers the default below.
                                documento_soporte.facturas[0].encabezado.tipo_de_pago = Convert.ToInt32(subpartesencabezads[1]);

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado tipo_de_pago -" + ex);
                                }
                            }
                        }
                        else
                        {
                            // When no payment type is given, it defaults to 41.
                            documento_soporte.facturas[0].encabezado.tipo_de_pago =41;
                        }
                           
                    }
                    else if (subpartesencabezads[0] == "identificador_de_pago")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The payment identifier is stored as text, so a date or a
                                // reference code is sent alike.
                                documento_soporte.facturas[0].encabezado.identificador_de_pago = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado tipo_de_pago -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.identificador_de_pago = "";
                        }
                           
                    }
                    else if (subpartesencabezads[0] == "numero_resolucion_facturacion")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The resolution number is kept as text, which preserves long
                                // digit strings that would exceed the Int32 range.
                                documento_soporte.facturas[0].encabezado.numero_resolucion_facturacion = subpartesencabezads[1];



                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado numero_resolucion_facturacion -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.numero_resolucion_facturacion = "";
                        }
                            
                    }
                    else if (subpartesencabezads[0] == "fecha_vencimiento")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The due date is copied as given with no check against fecha.
                                documento_soporte.facturas[0].encabezado.fecha_vencimiento = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado fecha_vencimiento -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.fecha_vencimiento = "";
                        }
                           
                    }
                    else if (subpartesencabezads[0] == "prefijo")
                    {
                        if (subpartesencabezads[1] != "N/A")
                        {
                            try
                            {

                                // The prefix is stored as given. Nothing here enforces a length or
                                // a character set for it.
                                documento_soporte.facturas[0].encabezado.prefijo = subpartesencabezads[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - encabezado prefijo -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].encabezado.prefijo = "";
                        }
                            
                    }

                }

            }



            // The name, RUT attributes and customs-user lists are read only when
            // informacion_adquiriente itself is not "N/A".
            if (informacion_adquiriente != "N/A")
            {
               
                if (resp_calidades_atributos != "N/A")
                {
                    // This is a plain '|' list of codes with a trailing '|', copied as-is. "a|b|"
                    // yields two entries.
                    string[] partes_resp_calidades_atributos = resp_calidades_atributos.Split('|');
                    // Entries are copied without trimming or splitting on '=', so "O-13 |" keeps
                    // the trailing space. An input without a trailing '|' loses its last code.
                    documento_soporte.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[partes_resp_calidades_atributos.Length - 1];

                    for (int j = 0; j < partes_resp_calidades_atributos.Length - 1; j++)
                    {
                        documento_soporte.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[j] = partes_resp_calidades_atributos[j];

                       
                    }
                }
                else
                {
                    // "N/A" still sends a one-element array holding an empty string, not an empty
                    // array.
                    documento_soporte.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[1];
                    documento_soporte.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[0] = "";
                }

                if (usuario_aduanero != "N/A")
                {
                    // Customs-user codes use the same layout as the RUT attributes: a '|' list
                    // with a trailing '|', copied without interpretation.
                    string[] partes_usuario_aduanero = usuario_aduanero.Split('|');
                    documento_soporte.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[partes_usuario_aduanero.Length-1];

                    for (int j = 0; j < partes_usuario_aduanero.Length - 1; j++)
                    {
                        documento_soporte.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[j] = partes_usuario_aduanero[j];

                       
                    }
                }
                else
                {
                    documento_soporte.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[1];
                    documento_soporte.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[0] = "";
                }


                // When nombre is "N/A", this property is never assigned here, so
                // informacion_adquiriente.nombre keeps whatever Informacion_Adquirienteds
                // initializes.
                if (nombre != "N/A")
                {
                    
                    string[] partesnombre = nombre.Split('|');
                    documento_soporte.facturas[0].informacion_adquiriente.nombre = new Nombre();
                    // Unlike most single-object sections, this loop reads every '|' segment, so a
                    // trailing '|' is optional. A trailing empty segment has no '=', though, and
                    // makes the [1] read throw.
                    for (int a = 0; a < partesnombre.Length; a++)
                    {
                        string[] subpartesnombreinfo = partesnombre[a].Split('=');


                        // An empty value such as "primer_nombre=" splits into ["primer_nombre",
                        // ""]. It passes the "N/A" test and stores "", which is the same result as
                        // "N/A".
                        if (subpartesnombreinfo[0] == "razon_social")
                        {
                            if (subpartesnombreinfo[1] != "N/A")
                            {
                                try
                                {

                                    // The business name is copied as given. A name containing '|'
                                    // is split into separate segments before this point.
                                    documento_soporte.facturas[0].informacion_adquiriente.nombre.razon_social = subpartesnombreinfo[1];


                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - informacion_adquiriente razon_social -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].informacion_adquiriente.nombre.razon_social = "";
                            }
                               


                        }
                        else if (subpartesnombreinfo[0] == "primer_nombre")
                        {
                            if (subpartesnombreinfo[1] != "N/A")
                            {
                                try
                                {

                                    // The personal-name fields sit beside razon_social. A legal
                                    // entity can send them empty while a person leaves
                                    // razon_social empty.
                                    documento_soporte.facturas[0].informacion_adquiriente.nombre.primer_nombre = subpartesnombreinfo[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - informacion_adquiriente primer_nombre -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].informacion_adquiriente.nombre.primer_nombre = "";
                            }
                               
                        }
                        else if (subpartesnombreinfo[0] == "segundo_nombre")
                        {
                            if (subpartesnombreinfo[1] != "N/A")
                            {
                                try
                                {

                                    documento_soporte.facturas[0].informacion_adquiriente.nombre.segundo_nombre = subpartesnombreinfo[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - informacion_adquiriente segundo_nombre -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].informacion_adquiriente.nombre.segundo_nombre = "";
                            }
                                
                        }
                         
                        else if (subpartesnombreinfo[0] == "apellido")
                        {
                            if (subpartesnombreinfo[1] != "N/A")
                            {
                                try
                                {

                                    documento_soporte.facturas[0].informacion_adquiriente.nombre.apellido = subpartesnombreinfo[1];


                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - informacion_adquiriente apellido -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].informacion_adquiriente.nombre.apellido = "";
                            }
                               
                        }
                    }
                }


                

                // Fields are '|'-separated with a trailing '|'. Absent numeric codes default to 0.
                string[] partesinformacion_adquiriente = informacion_adquiriente.Split('|');

                // Buyer fields end in '|'. For example,
                // "tipo_identificacion=31|identificacion=123|" sets the code to 31 and the number
                // to the text "123".
                for (int j = 0; j < partesinformacion_adquiriente.Length - 1; j++)
                {


                    string[] subpartesinformacion_adquiriente = partesinformacion_adquiriente[j].Split('=');

                    


                    if (subpartesinformacion_adquiriente[0] == "tipo_contribuyente")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The taxpayer type is converted to an integer. Text such as "1 "
                                // with trailing spaces still converts, but "1a" is logged and
                                // leaves the initial value.
                                documento_soporte.facturas[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(subpartesinformacion_adquiriente[1]);


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_1 -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.tipo_contribuyente = 0;
                        }
                          

                    }
                    else if (subpartesinformacion_adquiriente[0] == "tipo_regimen")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The tax regime code, for example "49", becomes the integer 49.
                                documento_soporte.facturas[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(subpartesinformacion_adquiriente[1]);


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente tipo_regimen -" + ex);
                                }
                            }
                        }  
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.tipo_regimen = 0;
                        }
                    }
                    else if (subpartesinformacion_adquiriente[0] == "tipo_identificacion")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The identification type is an integer code. "N/A" sends 0.
                                documento_soporte.facturas[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(subpartesinformacion_adquiriente[1]);


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente tipo_identificacion -" + ex);
                                }
                            }

                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.tipo_identificacion = 0;
                        }

                        
                        
                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "identificacion")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The identification number stays text, so long numbers and
                                // leading zeros are kept as written.
                                documento_soporte.facturas[0].informacion_adquiriente.identificacion = subpartesinformacion_adquiriente[1];


                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente identificacion -" + ex);
                                }
                            }
                        }
                        else
                        {
                            // The identification number defaults to the text "0", not an empty
                            // string.
                            documento_soporte.facturas[0].informacion_adquiriente.identificacion = "0";
                        }
                         

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "procedencia")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // procedencia is parsed to an integer. Convert.ToInt32("0") in the
                                // "N/A" branch always yields 0.
                                documento_soporte.facturas[0].informacion_adquiriente.procedencia = Convert.ToInt32(subpartesinformacion_adquiriente[1]);

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente identificacion -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.procedencia = Convert.ToInt32("0");
                        }
                           

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "correo_electronico")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The email address is copied as given. No format check is made.
                                documento_soporte.facturas[0].informacion_adquiriente.correo_electronico = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente correo_electronico -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.correo_electronico = "";
                        }  


                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "numero_movil")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The mobile number is kept as text, so a leading '+' or leading
                                // zeros survive.
                                documento_soporte.facturas[0].informacion_adquiriente.numero_movil = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente numero_movil -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.numero_movil = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "nombre_ciudad")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The city name is free text. The numeric city code comes through
                                // the separate ciudad key.
                                documento_soporte.facturas[0].informacion_adquiriente.nombre_ciudad = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente nombre ciudad -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.nombre_ciudad = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "nombre_departamento")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The department name is text, independent of the departamento
                                // code key.
                                documento_soporte.facturas[0].informacion_adquiriente.nombre_departamento = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente nombre_departamento -" + ex);
                                }
                            }

                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.nombre_departamento = "";
                        }
                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "nombre_pais")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The country name is stored as text. The two-letter code goes
                                // through pais.
                                documento_soporte.facturas[0].informacion_adquiriente.nombre_pais = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente nombre pais -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.nombre_pais = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "departamento")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // departamento is kept as text, so a code such as "05" keeps its
                                // leading zero.
                                documento_soporte.facturas[0].informacion_adquiriente.departamento = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente departamento -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.departamento = "";
                        }
                           

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "zona")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // zona is copied as given.
                                documento_soporte.facturas[0].informacion_adquiriente.zona = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente zona -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.zona = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "ciudad")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The city code stays text, which preserves leading zeros.
                                documento_soporte.facturas[0].informacion_adquiriente.ciudad = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente ciudad -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.ciudad = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "direccion")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The address is copied as given. Characters such as '#' and '-'
                                // pass unchanged because only '|' and '=' split the input.
                                documento_soporte.facturas[0].informacion_adquiriente.direccion = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente direccion -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.direccion = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "codigo_postal")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The postal code is stored as text.
                                documento_soporte.facturas[0].informacion_adquiriente.codigo_postal = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente direccion -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.codigo_postal = "";
                        }
                            

                    }
                    else
                    if (subpartesinformacion_adquiriente[0] == "detalles_tributarios")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The tax details are copied as given. Only "N/A" produces the
                                // default below.
                                documento_soporte.facturas[0].informacion_adquiriente.detalles_tributarios = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente direccion -" + ex);
                                }
                            }
                        }
                        else
                        {
                            // When no tax details are given, the value defaults to "ZZ".
                            documento_soporte.facturas[0].informacion_adquiriente.detalles_tributarios = "ZZ";
                        }
                                

                    }

                    
                    else if (subpartesinformacion_adquiriente[0] == "pais")
                    {
                        if (subpartesinformacion_adquiriente[1] != "N/A")
                        {
                            try
                            {

                                // The country code is stored as given, for example "CO".
                                documento_soporte.facturas[0].informacion_adquiriente.pais = subpartesinformacion_adquiriente[1];

                            }
                            catch (Exception ex)
                            {
                                using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                {
                                    writer1.WriteLine("Error factura_nacional - informacion_adquiriente pais -" + ex);
                                }
                            }
                        }
                        else
                        {
                            documento_soporte.facturas[0].informacion_adquiriente.pais = "";
                        }
                            

                    }
                }

            }

            // Invoice lines are ';'-separated with a trailing ';'. retenciones_detalle is split
            // the same way and matched to lines by index; a line with no segment of its own ("N/A",
            // or fewer segments than lines) gets no withholdings.
            if (detalle_factura != "N/A")
            {
               

                // Both splits happen first. The number of lines drives the loop, so extra
                // withholding segments beyond the last line are ignored.
                string[] partesdetalle_factura = detalle_factura.Split(';');
                string[] partesdetalle_factura_retenciones = retenciones_detalle.Split(';');
                // The array length is the count of ';'-terminated lines. For example, two lines
                // ending in ';' give Length 3 and therefore two slots.
                documento_soporte.facturas[0].detalle_factura = new Detalle_Facturads[partesdetalle_factura.Length - 1];

                for (int j = 0; j < partesdetalle_factura.Length - 1; j++)
                {
                    documento_soporte.facturas[0].detalle_factura[j] = new Detalle_Facturads();

                    // Within one line, withholdings are separated by '!' and need a trailing '!'.
                    // An empty segment produces an empty array, so a line with no withholdings
                    // still gets a non-null array.
                    string[] subpartesdetalle_factura_retenciones = (j < partesdetalle_factura_retenciones.Length ? partesdetalle_factura_retenciones[j] : "").Split('!');
                    // For example,
                    // "codigo=06|porcentaje=2.50|valor_base=100000.00|valor_retenido=2500.00|!codigo=07|porcentaje=1.00|valor_base=100000.00|valor_retenido=1000.00|!"
                    // splits into three parts on '!', giving two Retencion_Detalle objects.
                    documento_soporte.facturas[0].detalle_factura[j].retenciones_detalle = new Retencion_Detalle[subpartesdetalle_factura_retenciones.Length - 1];

                    for (int o = 0; o < subpartesdetalle_factura_retenciones.Length - 1; o++)
                    {
                        documento_soporte.facturas[0].detalle_factura[j].retenciones_detalle[o] = new Retencion_Detalle();

                        // Each withholding's pairs are split on '|', and every segment is read. An
                        // empty segment has key "", matches nothing, and is skipped.
                        string[] subsubpartesdetalle_factura_retenciones = subpartesdetalle_factura_retenciones[o].Split('|');

                        for (int i2 = 0; i2 < subsubpartesdetalle_factura_retenciones.Length; i2++)
                        {
                            string[] subsubpartes2detalle_factura_retenciones = subsubpartesdetalle_factura_retenciones[i2].Split('=');

                            if (subsubpartes2detalle_factura_retenciones[0] == "codigo")
                            {
                                if (subsubpartes2detalle_factura_retenciones[1] != "N/A")
                                {
                                    try
                                    {
                                        // The code is converted like the invoice-level one, so
                                        // "06" becomes 6. On failure, the code is logged and keeps
                                        // its initial value.
                                        documento_soporte.facturas[0].detalle_factura[j].retenciones_detalle[o].codigo = Convert.ToInt32(subsubpartes2detalle_factura_retenciones[1]);

                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                        {
                                            writer1.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles codigo  -" + ex);
                                        }
                                    }
                                }
                                    
                            }
                            else if (subsubpartes2detalle_factura_retenciones[0] == "porcentaje")
                            {
                                if (subsubpartes2detalle_factura_retenciones[1] != "N/A")
                                {
                                    try
                                    {
                                        // The line's withholding rate is stored as text.
                                        documento_soporte.facturas[0].detalle_factura[j].retenciones_detalle[o].porcentaje = subsubpartes2detalle_factura_retenciones[1];

                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                        {
                                            writer1.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles porcentaje  -" + ex);
                                        }
                                    }
                                } 
                            }
                            else if (subsubpartes2detalle_factura_retenciones[0] == "valor_base")
                            {
                                if (subsubpartes2detalle_factura_retenciones[1] != "N/A")
                                {
                                    try
                                    {
                                        // The base is copied verbatim and is not compared with the
                                        // line's valor_total_detalle.
                                        documento_soporte.facturas[0].detalle_factura[j].retenciones_detalle[o].valor_base = subsubpartes2detalle_factura_retenciones[1];

                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                        {
                                            writer1.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles valor base  -" + ex);
                                        }
                                    }
                                } 
                            }
                            else if (subsubpartes2detalle_factura_retenciones[0] == "valor_retenido")
                            {
                                if (subsubpartes2detalle_factura_retenciones[1] != "N/A")
                                {
                                    try
                                    {
                                        // The withheld amount is stored as given and is not
                                        // recomputed from porcentaje and valor_base.
                                        documento_soporte.facturas[0].detalle_factura[j].retenciones_detalle[o].valor_retenido = subsubpartes2detalle_factura_retenciones[1];

                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                        {
                                            writer1.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles valor retenido  -" + ex);
                                        }
                                    }
                                } 
                            }
                        }

                    }

                }

                // Every line object was created in the loop above, so this second pass must keep
                // the same count and order. It creates the nested objects that the attribute keys
                // below write into.
                for (int j = 0; j < partesdetalle_factura.Length - 1; j++)
                {
                    

                    // These four objects are always created, even for lines that name none of
                    // their keys, so every line sends them as objects rather than null.
                    documento_soporte.facturas[0].detalle_factura[j].impuestos_detalle = new Impuestos_Detalle();
                    documento_soporte.facturas[0].detalle_factura[j].cargo_descuento = new Cargo_Descuento();
                    documento_soporte.facturas[0].detalle_factura[j].regalo = new Regalo();
                    documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar = new Codificacion_Estandar();



                    // Line attributes are '|'-separated, and every segment is read. Keys prefixed
                    // with impuestos_detalle_, cargo_descuento_ and regalo_ fill the matching
                    // nested object.
                    string[] subpartesdetalle_factura = partesdetalle_factura[j].Split('|');

   

                    


                    // Splitting on '|' means a description containing '|' would fall into separate
                    // segments. That is why markers such as <intercalado> stand in for it.
                    for (int i = 0; i < subpartesdetalle_factura.Length; i++)
                    {
                        string[] subpartes2detalle_factura = subpartesdetalle_factura[i].Split('=');

                        if(subpartes2detalle_factura[0] == "marca")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // marca is stored as text. "N/A" sends an empty string.
                                    documento_soporte.facturas[0].detalle_factura[j].marca = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura marca  -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].marca = "";
                            }
                             
                        }

                        else if (subpartes2detalle_factura[0] == "modelo")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // modelo is stored the same way as marca.
                                    documento_soporte.facturas[0].detalle_factura[j].modelo = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura modelo  -" + ex);
                                    }
                                }

                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].modelo = "";
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "cod_grupo_bien_servicio")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The goods-group code is an integer. Non-numeric text is
                                    // logged and leaves the initial value, while "N/A" sends 999.
                                    documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                // When no group code is given, it defaults to 999.
                                documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.cod_grupo_bien_servicio = 999;
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "nombre_grupo_bien_servicio")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The group name goes into codificacion_estandar with the code
                                    // above.
                                    documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.nombre_grupo_bien_servicio = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.nombre_grupo_bien_servicio = "";
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "cod_segmento_bien_servicio")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The segment code is kept as text, unlike the group code, so
                                    // it is never converted and cannot fail here.
                                    documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.cod_segmento_bien_servicio = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.cod_segmento_bien_servicio = "";
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "cod_bien_servicio")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The goods or service code is copied as text into
                                    // codificacion_estandar.
                                    documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.cod_bien_servicio = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].codificacion_estandar.cod_bien_servicio = "";
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "valor_total_detalle_con_cargo_descuento")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The line total with charges or discounts has no "N/A"
                                    // default, so "N/A" leaves the field at its initial value.
                                    documento_soporte.facturas[0].detalle_factura[j].valor_total_detalle_con_cargo_descuento = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura valor_total_detalle_con_cargo_descuento  -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "impuestos_detalle_valor_impuesto")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The impuestos_detalle_* keys fill one tax object per line.
                                    // With rate "19.00" and base "100000.00", the tax is expected
                                    // as "19000.00", but nothing here computes or checks it.
                                    documento_soporte.facturas[0].detalle_factura[j].impuestos_detalle.valor_impuesto = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura valor_impuesto -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "impuestos_detalle_valor_base_impuesto")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The line's tax base is stored as text.
                                    documento_soporte.facturas[0].detalle_factura[j].impuestos_detalle.valor_base_impuesto = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "impuestos_detalle_porcentaje_impuesto")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The line's tax rate is copied as given.
                                    documento_soporte.facturas[0].detalle_factura[j].impuestos_detalle.porcentaje_impuesto = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + ex);
                                    }
                                }
                            }
                        }

                        else if (subpartes2detalle_factura[0] == "impuestos_detalle_codigo_impuesto")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The tax code becomes an integer, so "01" becomes 1.
                                    documento_soporte.facturas[0].detalle_factura[j].impuestos_detalle.codigo_impuesto = Convert.ToInt32(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura codigo_impuesto -" + ex);
                                    }
                                }
                            }
                        }

                        else if (subpartes2detalle_factura[0] == "cargo_descuento_valor_cargo_descuento")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The cargo_descuento_* keys fill one charge-or-discount
                                    // object per line. es_descuento below tells the two apart.
                                    documento_soporte.facturas[0].detalle_factura[j].cargo_descuento.valor_cargo_descuento = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura valor_cargo_descuento -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "cargo_descuento_valor_base_cargo_descuento")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The base for the line's charge or discount is stored as
                                    // text.
                                    documento_soporte.facturas[0].detalle_factura[j].cargo_descuento.valor_base_cargo_descuento = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura valor_base_cargo_descuento -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "cargo_descuento_porcentaje_cargo_descuento")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The percentage is copied as given and is not applied to the
                                    // base here.
                                    documento_soporte.facturas[0].detalle_factura[j].cargo_descuento.porcentaje_cargo_descuento = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura porcentaje_cargo_descuento -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "cargo_descuento_es_descuento")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // Convert.ToBoolean accepts only "True" or "False"
                                    // (case-insensitive). Any other text is logged, and the field
                                    // keeps its default.
                                    documento_soporte.facturas[0].detalle_factura[j].cargo_descuento.es_descuento = Convert.ToBoolean(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura es_descuento -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "regalo_precio_referencia")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The regalo_* keys fill the line's gift object. The reference
                                    // price is kept as text.
                                    documento_soporte.facturas[0].detalle_factura[j].regalo.precio_referencia = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura precio_referencia -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "regalo_cod_precio_referencia")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The reference-price code is an integer. Non-numeric text is
                                    // logged and leaves the initial value.
                                    documento_soporte.facturas[0].detalle_factura[j].regalo.cod_precio_referencia = Convert.ToInt32(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura cod_precio_referencia -" + ex);
                                    }
                                }
                            }
                        }
                        else if (subpartes2detalle_factura[0] == "regalo_es_regalo")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // Like es_descuento, this accepts only "True" or "False" in
                                    // any case. Other text is logged, and the initial value stays.
                                    documento_soporte.facturas[0].detalle_factura[j].regalo.es_regalo = Convert.ToBoolean(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura regalo_es_regalo -" + ex);
                                    }
                                }
                            }
                        }

                        else if (subpartes2detalle_factura[0] == "numero_linea")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // numero_linea comes from the text, not from j, so lines can
                                    // arrive numbered in any order or with repeats.
                                    documento_soporte.facturas[0].detalle_factura[j].numero_linea = Convert.ToInt32(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura numero_linea -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].numero_linea =0;
                            }
                             
                        }
                        else if (subpartes2detalle_factura[0] == "cantidad")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                             

                                    try
                                    {
                                        // Input always uses '.' as the decimal point. It is
                                        // swapped for SeparadorDecimal so that decimal.Parse
                                        // succeeds under the current culture. For example, with
                                        // "," as the separator, "2.5" becomes "2,5" and parses as
                                        // 2.5.
                                        documento_soporte.facturas[0].detalle_factura[j].cantidad = decimal.Parse(subpartes2detalle_factura[1].Replace(".", SeparadorDecimal));

                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                        {
                                            writer1.WriteLine("Error factura_nacional - detalle_factura cantidad -" + ex);
                                        }
                                    }
                               
                            }
                            else
                            {
                                // A missing quantity becomes the decimal 0. Text that fails to
                                // parse is logged and also leaves the field at its initial value.
                                documento_soporte.facturas[0].detalle_factura[j].cantidad = 0;
                            }
                               
                            
                        }
                        else if (subpartes2detalle_factura[0] == "unidad_de_cantidad")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The unit code stays text, for example "94".
                                    documento_soporte.facturas[0].detalle_factura[j].unidad_de_cantidad = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura unidad_de_cantidad -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].unidad_de_cantidad = "";
                            }
                                

                        }
                        else if (subpartes2detalle_factura[0] == "valor_unitario")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The unit price is kept as text, unlike cantidad, so it is
                                    // not affected by SeparadorDecimal.
                                    documento_soporte.facturas[0].detalle_factura[j].valor_unitario = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura valor_unitario -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].valor_unitario = "";
                            }
                               

                        }
                        else if (subpartes2detalle_factura[0] == "descripcion")
                        {
                            // aux is read before the "N/A" test, so a bare "descripcion" with no
                            // '=' throws IndexOutOfRangeException outside the try.
                            string aux = subpartes2detalle_factura[1];
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // Markers stand in for characters the delimiters reserve.
                                    // <salto> becomes a CRLF, and <inicio>, <intercalado> and ~*~
                                    // become ~|~ separators.
                                    documento_soporte.facturas[0].detalle_factura[j].descripcion = aux.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura descripion -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].descripcion = "";
                            }
                            

                        }
                        else if (subpartes2detalle_factura[0] == "valor_total_detalle")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The line total is copied as text and is not recomputed from
                                    // cantidad and valor_unitario.
                                    documento_soporte.facturas[0].detalle_factura[j].valor_total_detalle = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura valor total detalle -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].valor_total_detalle = "";
                            }
                                

                        }
                        else if (subpartes2detalle_factura[0] == "nota_detalle")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The line note is copied as given. "N/A" sends an empty
                                    // string.
                                    documento_soporte.facturas[0].detalle_factura[j].nota_detalle = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura nota_detalle -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].nota_detalle = "";
                            }
                                
                        }
                        else if (subpartes2detalle_factura[0] == "fecha_compra")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The purchase date is stored as text with no format check.
                                    documento_soporte.facturas[0].detalle_factura[j].fecha_compra = subpartes2detalle_factura[1];

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura nota_detalle -" + ex);
                                    }
                                }
                            }
                            else
                            {
                                documento_soporte.facturas[0].detalle_factura[j].fecha_compra = "";
                            }
                                
                        }
                        else if (subpartes2detalle_factura[0] == "codigo_forma_compra")
                        {
                            if (subpartes2detalle_factura[1] != "N/A")
                            {
                                try
                                {
                                    // The purchase-form code is an integer. Non-numeric text is
                                    // logged and leaves the initial value, while "N/A" sends 1.
                                    documento_soporte.facturas[0].detalle_factura[j].codigo_forma_compra = Convert.ToInt32(subpartes2detalle_factura[1]);

                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer1 = new StreamWriter("log.txt", true))
                                    {
                                        writer1.WriteLine("Error factura_nacional - detalle_factura nota_detalle -" + ex);
                                    }
                                }
                            }
                            else
                            {

                                // When no purchase-form code is given, it defaults to 1.
                                documento_soporte.facturas[0].detalle_factura[j].codigo_forma_compra = Convert.ToInt32("1");
                            }
                                
                        }

                    }
                }
                    
               
           



            }


            
         
            // The whole object graph is serialized on one line. Unset string fields appear as
            // null.
            var datacompleta = JsonConvert.SerializeObject(documento_soporte, Formatting.None).Trim();

            // The token is sent as the bearer credential in the authorization header.
            string tokenenvio = " Bearer " + token;





            // A new client is built per call from urlp, which must be the full endpoint address,
            // since no resource path is added to the request.
            var client = new RestSharp.RestClient(urlp);
            var request = new RestSharp.RestRequest(Method.POST);
            // The JSON accept header is set here. The content type comes from the name passed with
            // the body parameter below.
            request.AddHeader("accept", "application/json");
            request.AddHeader("authorization", tokenenvio);
            


            // The template's part delimiters are the boundary with two more leading dashes, as
            // multipart framing requires, and the closing delimiter ends with two extra dashes.
            string body_contenido = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";

            body_contenido = body_contenido.Replace("factura", datacompleta).Replace("documentoobligado", documento_obligado);

            // An empty testid sends two parts. Any other value, null included, sends the
            // three-part form.
            if (testid=="")
            {
                // The body is a hand-built multipart payload whose boundary must match the one in
                // the content-type name passed here. The placeholders "factura" and
                // "documentoobligado" are replaced by the JSON and the obligated-party document.
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", datacompleta).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
            }
            else
            {
                // In test mode, a third part named testSetId carries the test set id.
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", datacompleta).Replace("documentoobligado", documento_obligado).Replace("TESTID",testid), ParameterType.RequestBody);

            }





            // If the request throws, the error goes to ErrorDll.json and the method returns an
            // empty string. An HTTP error status is not an exception here, so its body is returned
            // as-is.
            string mensajefactura = "";
            try
            {
                // Execute blocks until the service answers or the transfer fails. Only an
                // exception raised here or on the next line reaches the catch.
                IRestResponse response = client.Execute(request);
                // If Content is null, calling ToString throws, and the catch runs, so the method
                // returns "".
                mensajefactura =response.Content.ToString();
            }
            catch (Exception ex)
            {
                // The file receives the exception's text form, appended on each failure in the
                // current directory.
                string path = "ErrorDll.json";
                using (StreamWriter writer1 = new StreamWriter(path, true))
                {

                    writer1.WriteLine(ex);
                }
                // The same exception is also written to the console, so a console host sees it
                // without opening the file.
                Console.WriteLine("{0} Exception caught.", ex);
            }

            // The serialized payload is appended to json.txt on every call, whether or not the
            // request succeeded.
            using (StreamWriter writer = new StreamWriter("json.txt", true))
            {
                // The logged JSON includes rg_base_64 when set, so any embedded file's Base64
                // content is appended too, and json.txt grows with every call.
                writer.WriteLine(datacompleta);
            }


            // The result is the response body as text, or "" when sending threw. Callers must tell
            // an error body from a success body themselves.
            return mensajefactura;

        }
    }
}
