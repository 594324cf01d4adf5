using System;
using Newtonsoft;
using System.IO;
using RestSharp;
using Gma.QrCodeNet.Encoding;

namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Builds one sales invoice from delimited text and posts it as JSON inside a multipart
        /// body, then returns the raw reply text. Every text argument except urlp, token,
        /// documento_obligado and testid uses "N/A" to mean "not sent", and each such block is then
        /// skipped or filled with defaults. Keys are compared exactly and are case sensitive. Keys
        /// that are not recognised are ignored without any log entry. Parse errors inside a field
        /// are appended to log.txt in the current working directory, and the build goes on with
        /// that field left at its default. The reply is an empty string when the HTTP call throws.
        /// </summary>
        public string factura_nacionalvp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string descuentos, string retenciones, string recargos, string retenciones_detalle, string impuestos, string valor_factura, string generalidades, string resp_calidades_atributos, string usuario_aduanero,string testid, string cambio_de_moneda)
        {
            // Any non-empty testid sends the invoice to the test endpoint, overriding the urlp
            // passed in. The same testid is also sent as the testSetId form part further down. An
            // empty testid keeps urlp unchanged.
            if (testid != "")
            {
                // This is a fixed test URL. The caller's urlp is discarded whenever testid is set.
                urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/factura_nacional");
            }
            //importante no cambiar el valor "|" por otro caracter ya que es el ajuste para completar la cadena json
            Datafacvp factura = new Datafacvp();
            // Every nested object is created up front, so each one serializes as an object with
            // default members instead of null, even when its input block is "N/A".
            factura.generalidades = new Generalidadesvp();
            // The payload always carries exactly one invoice. All later code writes to
            // facturas[0].
            factura.facturas = new Facturasvp[1];
            // The single invoice starts with every member at its class default. The lines that
            // follow create the nested objects that later blocks write into through member access.
            // Writing a field of a nested object that is still null throws NullReferenceException,
            // and in the currency block that throw is outside any try.
            factura.facturas[0] = new Facturasvp();
            // This totals instance is the one serialized when valor_factura is "N/A". When totals
            // are sent, the totals block puts a fresh instance in its place before it reads any
            // key, so nothing set on this object carries over.
            factura.facturas[0].valor_factura = new Valor_Facturavp();
            // The header follows the same replace-then-fill pattern. This instance is sent only
            // when encabezado is "N/A", and in that case this method never creates its nota array,
            // so nota keeps its class default.
            factura.facturas[0].encabezado = new Encabezadovp();
            // The currency object is never replaced later. It is always filled either from
            // cambio_de_moneda or from the COP defaults further down, so it is present in every
            // payload.
            factura.facturas[0].cambio_de_moneda = new Cambio_De_Monedavp();
            // The buyer object is kept for the whole call, and the buyer block writes into this
            // same instance instead of creating a new one. When informacion_adquiriente is "N/A",
            // it therefore goes out with default members and no RUT arrays assigned.
            factura.facturas[0].informacion_adquiriente = new Informacion_Adquirientevp();
            // RUT has to exist before the resp_calidades_atributos and usuario_aduanero arrays are
            // assigned below.
            factura.facturas[0].informacion_adquiriente.RUT = new rut();
            // These notification and integrator objects survive only when generalidades is "N/A".
            // Otherwise the generalidades block swaps in new ones before reading its first key, so
            // a maintainer adding setup values here would see them dropped whenever settings are
            // sent.
            factura.generalidades.notificacion = new Notificacion();
            factura.generalidades.integrador = new Integrador();
            // The QR and CUFE coordinate objects are created here because the rg_px_* keys in
            // generalidades write into them without creating them.
            factura.generalidades.rg_px_cufe = new Rg_coordenadas();
            factura.generalidades.rg_px_qr = new Rg_coordenadas();
            // The reference document object must exist before its three members are written in the
            // default branch just below, because those assignments are not wrapped in a try.
            factura.facturas[0].documento_referencia = new Documento_Referencia();

            //CAPAS DE CONTROL DE LA DATA
            string estructura = "N/A";
            // estructura is set to "N/A" just above, so the reference document always takes the
            // defaults in the else branch.
            if (estructura != "N/A")
            {
                string[] arraycampos_documento = estructura.Split('|');
                // The loop stops one short of the split length. The text must therefore end with
                // "|", and whatever follows the last "|" is ignored.
                for (int i = 0; i < arraycampos_documento.Length - 1; i++)
                {
                    string[] arraycampos2 = arraycampos_documento[i].Split('=');
                    if (arraycampos2[0] == "fecha")
                    {
                        factura.facturas[0].documento_referencia.fecha = arraycampos2[1];
                    }
                    else if (arraycampos2[0] == "numero_documento")
                    {
                        factura.facturas[0].documento_referencia.numero_documento = arraycampos2[1];
                    }
                    else if (arraycampos2[0] == "tipo_documento")
                    {
                        factura.facturas[0].documento_referencia.tipo_documento = arraycampos2[1];
                    }
                }
            }
            else
            {
                // The default reference document uses today's local date as yyyy-MM-dd, an empty
                // number and type "R1".
                factura.facturas[0].documento_referencia.fecha = DateTime.Now.ToString("yyyy-MM-dd");
                factura.facturas[0].documento_referencia.numero_documento= "";
                factura.facturas[0].documento_referencia.tipo_documento = "R1";
            }
            // Expected shape is "codigo=USD|fecha_cambio=...|valor_base_trm=3900.50|". Without the
            // trailing "|", the last pair is dropped.
            if (cambio_de_moneda!="N/A")
            {
                // Split on "|" keeps empty parts, so "codigo=USD|valor_base_trm=3900.50|" becomes
                // "codigo=USD", "valor_base_trm=3900.50" and "", and the loop visits only the
                // first two. When this block runs, a key that is left out is not filled with the
                // COP or today's-date defaults of the else branch; it keeps the class default, so
                // fecha_cambio stays unset in this example.
                string[] array = cambio_de_moneda.Split('|');
                //recorremos el array enviado
                for (int i = 0; i < array.Length-1; i++)
                {
                    // Every segment before the last one needs an "="; otherwise index [1] throws,
                    // and that throw is not caught here. If a value itself contains "=", only the
                    // text up to that second "=" is kept.
                    string[] arraycampos2 = array[i].Split('=');
                    // Keys are compared with ordinary string equality, so a key with a surrounding
                    // space such as " codigo" matches nothing and the pair is skipped without a
                    // log entry. When a key appears twice, the later pair wins, because each match
                    // just assigns over the earlier value. The same holds for every key comparison
                    // in this method.
                    if (arraycampos2[0] == "codigo")
                    {
                        // The currency code is copied as sent. The header's moneda field is filled
                        // separately from its own key, and nothing in this method keeps the two
                        // equal.
                        factura.facturas[0].cambio_de_moneda.codigo = arraycampos2[1];
                    }
                    else if (arraycampos2[0] == "fecha_cambio")
                    {
                        // fecha_cambio is stored as text without date parsing, so the format the
                        // service receives is whatever the caller sends. Only the default branch
                        // formats a date itself.
                        factura.facturas[0].cambio_de_moneda.fecha_cambio= arraycampos2[1];
                    }
                    else if (arraycampos2[0] == "valor_base_trm")
                    {
                        // The base rate stays text. A value such as "3900.50" passes through
                        // unchanged, and its decimal point is not adapted to the machine culture
                        // the way cantidad is in the line items.
                        factura.facturas[0].cambio_de_moneda.valor_base_trm= arraycampos2[1];
                    }
                }
            }
            else
            {
                // With no currency block, the invoice is in COP with a base rate of "0.00" and
                // today's date as the exchange date.
                factura.facturas[0].cambio_de_moneda.codigo = "COP";
                // The default base rate is the literal text "0.00", matching the string type that
                // the input branch assigns to the same member.
                factura.facturas[0].cambio_de_moneda.valor_base_trm = "0.00";
                // DateTime.Now is read again here, separately from the reference-document default,
                // and formatted with the same yyyy-MM-dd pattern from the local clock of the
                // machine running the process.
                factura.facturas[0].cambio_de_moneda.fecha_cambio = DateTime.Now.ToString("yyyy-MM-dd");
            }
            //EN CASO DE QUE EXISTA RECARGOS
            if (recargos != "N/A")
            {
                //capturamos por ; los recargos
                string[] arraycamporecargo = recargos.Split(';');
                //creamos una clase de recargo para aÃ±adir los recargos al objet ode la api
                factura.facturas[0].recargos = new Recargos[arraycamporecargo.Length - 1];
                //recorremos el array y asignamos la informacion de los recargos
                for (int i = 0; i < arraycamporecargo.Length - 1; i++)
                {
                    //tenemos que crear un objeto por cada array de recargos (cada posicion)recarc
                    factura.facturas[0].recargos[i] = new Recargos();
                    // Inside a surcharge, fields are split on "|" and all parts are walked, so a
                    // trailing "|" only adds an empty part that matches no key.
                    string[] arraycampo = arraycamporecargo[i].Split('|');
                    // The inner loop runs to the full length, unlike the outer ";" loop. Every
                    // non-empty field here must still contain "=", because [1] is read outside the
                    // try.
                    for (int ii = 0; ii < arraycampo.Length; ii++)
                    {
                        // Only the part before the first "=" is compared with the keys, and [1] is
                        // read only after a key has matched. An empty part, such as the one a
                        // trailing "|" leaves, therefore never reaches the index. A recognised key
                        // written with no "=" at all, for example a bare "nombre_recargo", does
                        // throw at the index read.
                        string[] arraycampos2 = arraycampo[ii].Split('=');
                        // A value of "N/A" leaves the member at its default and writes nothing to
                        // the log.
                        if (arraycampos2[0] == "nombre_recargo")
                        {
                            // The "N/A" test applies to each field on its own, so one surcharge
                            // can send some fields and skip others.
                            // "nombre_recargo=Flete|porcentaje_recargo=N/A|;" sets only the name
                            // and leaves the percentage at its default.
                            if (arraycampos2[1] != "N/A")
                            {
                                // A plain string assignment cannot fail here. The try only keeps
                                // the same shape as the numeric fields.
                                try
                                {
                                    factura.facturas[0].recargos[i].nombre_recargo = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    // The log is opened in append mode and closed for each error.
                                    // It is relative to the process working directory.
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        // Concatenating the exception onto the label calls its
                                        // ToString, so each entry records the exception type,
                                        // message and stack trace after a label that names the
                                        // block and field. Each failing field adds one entry, and
                                        // entries from earlier calls stay in the file.
                                        sw.WriteLine("Error factura_nacional - recargos nombre_recargo -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "porcentaje_recargo")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The percentage is stored exactly as sent, so "5" and "5.00"
                                    // reach the service as different text. No rounding, range
                                    // check or format check is applied.
                                    factura.facturas[0].recargos[i].porcentaje_recargo = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - recargos porcentaje_recargo -" + e);

                                    }
                                }
                            }

                        }
                        else if (arraycampos2[0] == "valor_base_calculo_recargo")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The base for the surcharge is a text field separate from its
                                    // total, and nothing here checks that the total equals base
                                    // times percentage. Each of the three amounts comes only from
                                    // its own key.
                                    factura.facturas[0].recargos[i].valor_base_calculo_recargo = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - recargos valor_base_calculo_recargo -" + e);

                                    }
                                }
                            }

                        }
                        else if (arraycampos2[0] == "valor_total_recargo")
                        {

                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // valor_total_recargo is copied as sent. The invoice-wide
                                    // surcharge sum goes into valor_factura.valor_total_recargos,
                                    // which the totals block fills from its own input and never
                                    // derives from these entries.
                                    factura.facturas[0].recargos[i].valor_total_recargo = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - recargos valor_total_recargo -" + e);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            // EN CASO DE QUE EXISTA RETENCIONES
            if (retenciones != "N/A")
            {
                // Withholdings come as ";"-separated groups, each ending with ";". For
                // "codigo=6|porcentaje=2.5|;codigo=7|porcentaje=15|;" the split gives 3 parts and
                // 2 withholdings.
                string[] apr = retenciones.Split(';');

                // The array size is one less than the split count. An empty string gives a
                // zero-length array, while text without any ";" also gives an empty array and its
                // content is lost.
                factura.facturas[0].retenciones = new Retencion_Detalle[apr.Length - 1];
                // Each pass handles one ";"-terminated group, and the group index becomes the
                // array index, so withholdings keep the order they have in the text. Text after
                // the last ";" is never visited, because the loop bound stops one short of the
                // split length.
                for (int iapr = 0; iapr < apr.Length - 1; iapr++)
                {
                    // Each slot gets its own object before any field is written. A group whose
                    // fields are all "N/A", or whose keys are all unknown, still serializes as a
                    // withholding with default members instead of a null entry.
                    factura.facturas[0].retenciones[iapr] = new Retencion_Detalle();
                    // Each withholding's fields are separated by "|" inside its group.
                    string[] arreten = apr[iapr].Split('|');

                    for (int iarreten = 0; iarreten < arreten.Length; iarreten++)
                    {
                        // A field such as "valor_base=100" splits into "valor_base" and "100".
                        // Only the first two parts are used, so a second "=" and anything after it
                        // are dropped without a log entry.
                        string[] arraycampos2 = arreten[iarreten].Split('=');

                        // codigo is the only integer member of a withholding. porcentaje,
                        // valor_base and valor_retenido are strings and go out as the caller wrote
                        // them.
                        if (arraycampos2[0] == "codigo")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // Convert.ToInt32 throws on non-numeric or out-of-range text.
                                    // The code then stays 0 and the error is appended to log.txt.
                                    factura.facturas[0].retenciones[iapr].codigo = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - retenciones codigo -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "porcentaje")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // Percentages and amounts stay as text and are passed through
                                    // unchanged, so the decimal format is whatever the caller
                                    // sent.
                                    factura.facturas[0].retenciones[iapr].porcentaje = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - retenciones porcentaje -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valor_base")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // valor_base is copied as text. The same key name is used in
                                    // the totals block and in the line withholdings, but each
                                    // block compares keys only against its own argument, so the
                                    // names never collide.
                                    factura.facturas[0].retenciones[iapr].valor_base = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - retenciones valor_base -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valor_retenido")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // valor_retenido passes through unchanged. The withheld sum
                                    // across groups is not calculated here, and the totals block
                                    // takes its withholding totals from its own keys.
                                    factura.facturas[0].retenciones[iapr].valor_retenido = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - retenciones valor_retenido -" + e);

                                    }
                                }
                            }

                        }
                    }
                }
            }
            //EN CASO DE QUE EXISTA DESCUENTOS
            if (descuentos != "N/A")
            {
                // Discounts follow the same "field=value|...;" grouping as withholdings, and a
                // final ";" is required.
                string[] array = descuentos.Split(';');

                // This holds one Descuentos per ";"-terminated group. Two groups need text like
                // "...|;...|;".
                factura.facturas[0].descuentos = new Descuentos[array.Length - 1];
                // The group walk matches the one for withholdings: one Descuentos per
                // ";"-terminated group, filled in input order, with any text after the final ";"
                // ignored.
                for (int i = 0; i < array.Length - 1; i++)
                {
                    // Creating the object before reading fields means a discount group with no
                    // recognised keys still appears in the array with default members, so the
                    // array length always equals the number of groups.
                    factura.facturas[0].descuentos[i] = new Descuentos();
                    // Inside a group the fields are split on "|" and every part is visited. The
                    // last field therefore counts even when the group has no "|" before its ";".
                    string[] arraycampos = array[i].Split('|');
                    //recorremos el array enviado
                    for (int ii = 0; ii < arraycampos.Length; ii++)
                    {
                        // For "codigo_descuento=11|porcentaje_descuento=10|;" the first group
                        // splits into "codigo_descuento=11", "porcentaje_descuento=10" and an
                        // empty part. The empty part matches no key and is skipped.
                        string[] arraycampos2 = arraycampos[ii].Split('=');
                        // codigo_descuento is the integer member of a discount. The three other
                        // members stay text, so only this key can produce a conversion entry in
                        // the log.
                        if (arraycampos2[0] == "codigo_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // codigo_descuento must be an integer. A bad value leaves 0
                                    // and logs the error.
                                    factura.facturas[0].descuentos[i].codigo_descuento = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - descuentos codigo_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "porcentaje_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The discount percentage is copied unchanged as text. It is
                                    // not compared with the base or the total.
                                    factura.facturas[0].descuentos[i].porcentaje_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - descuentos porcentaje_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valor_base_calculo_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // valor_base_calculo_descuento and valor_total_descuento are
                                    // separate text fields, and neither one is derived from the
                                    // other or from the percentage.
                                    factura.facturas[0].descuentos[i].valor_base_calculo_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - descuentos valor_base_calculo_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valor_total_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].descuentos[i].valor_total_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - descuentos valor_total_descuento -" + e);

                                    }
                                }
                            }
                        }
                    }
                }
            }
            //EN CASO DE QUE EXISTA GENERALIDADES
            if (generalidades != "N/A")
            {
                // Top-level settings form a single "|"-separated list. It must end with "|" or its
                // last setting is lost.
                string[] arraycamposgenerales = generalidades.Split('|');
                // These replace the instances created at the top. Any values set on them earlier
                // would be dropped, but none are set before this point.
                factura.generalidades.integrador = new Integrador();
                factura.generalidades.notificacion = new Notificacion();
                // The loop stops at Length-1, like the other flat lists.
                for (int ii = 0; ii < arraycamposgenerales.Length - 1; ii++)
                {
                    string[] arraycampos2 = arraycamposgenerales[ii].Split('=');

                    // Each key below writes one member of generalidades or of its nested
                    // integrador, notificacion, rg_px_qr or rg_px_cufe objects. Most keys mark the
                    // nesting with a prefix such as "integrador_" or "rg_px_qr_", but asunto and
                    // con_copia go into notificacion without one.
                    if (arraycampos2[0] == "integrador_tipo")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The integrator type is stored as text in the new Integrador
                                // created just before this loop. Together with integrador_nombre,
                                // it is the only data that object receives.
                                factura.generalidades.integrador.tipo = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generelidades integrador tipo -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "integrador_nombre")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // integrador_nombre is copied as sent. Because values are cut at
                                // their first "=", a name that contains "=" arrives truncated.
                                factura.generalidades.integrador.nombre = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generelidades integrador nombre -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "tipo_ambiente_dian")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // tipo_ambiente_dian and version are integers. An unparsable value
                                // keeps 0 and is logged.
                                factura.generalidades.tipo_ambiente_dian = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generelidades tipo_ambiente_dian -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "version")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // Convert.ToInt32 accepts an optional sign and surrounding
                                // whitespace but no decimal point or thousands separator. "1.0"
                                // therefore throws, gets logged, and leaves version at its prior
                                // value.
                                factura.generalidades.version = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generelidades version -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "identificador_transmision")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // identificador_transmision is copied as text with no format or
                                // length check.
                                factura.generalidades.identificador_transmision = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades identificador_transmision -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "rg_tipo")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // rg_tipo is one of the few general settings with an else branch,
                                // so "N/A" writes "" and the JSON carries an empty string instead
                                // of the class default. rg_base_64 and con_copia behave the same
                                // way.
                                factura.generalidades.rg_tipo = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_tipo -" + e);

                                }
                            }
                        }
                        else { factura.generalidades.rg_tipo = ""; }
                    }
                    else if (arraycampos2[0] == "rg_base_64")
                    {

                        // With "N/A", rg_base_64 is set to "" and base64() is not called at all.
                        // Only a real value goes through that helper.
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The value is passed through base64(). What it produces depends
                                // on that helper; an exception thrown there is logged and the
                                // member stays unset.
                                factura.generalidades.rg_base_64 = base64(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_base_64 -" + e);

                                }
                            }
                        }
                        else factura.generalidades.rg_base_64 = "";
                    }
                    else if (arraycampos2[0] == "rg_px_qr_x")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // Coordinates and sizes are kept as text and go into the rg_px_qr
                                // object created at the top.
                                factura.generalidades.rg_px_qr.x = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_px_qr_x -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "rg_px_qr_y")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The y coordinate is kept as text like x. No number parsing
                                // happens for any coordinate.
                                factura.generalidades.rg_px_qr.y = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_px_qr_y -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "rg_px_qr_size")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // x, y and size are independent keys. Sending only some of them
                                // leaves the others at the class defaults of Rg_coordenadas.
                                factura.generalidades.rg_px_qr.size = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_px_qr_size -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "rg_px_cufe_x")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // These fill rg_px_cufe, which is also created at the top because
                                // this block never creates it.
                                factura.generalidades.rg_px_cufe.x = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_px_cufe_x -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "rg_px_cufe_y")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The CUFE coordinate keys mirror the QR ones but write into the
                                // separate rg_px_cufe object, so QR and CUFE placement are set
                                // independently of each other.
                                factura.generalidades.rg_px_cufe.y = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_px_cufe_y -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "rg_px_cufe_size")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The CUFE size is text and does not have to match the QR size.
                                factura.generalidades.rg_px_cufe.size = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades rg_px_cufe_size -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "notificacion_es_automatico")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // es_automatico stays text. No boolean conversion is done, so the
                                // caller's spelling is what gets sent.
                                factura.generalidades.notificacion.es_automatico = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades notificacion_es_automatico -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "notificacion_correo_obligado")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The obligor's mail address is copied as sent. Because the whole
                                // list is split on "|" and then on "=", an address that contains
                                // either character would be cut apart before it arrives here.
                                factura.generalidades.notificacion.correo_obligado = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades notificacion_correo_obligado -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "asunto")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // asunto has no prefix but still belongs to notificacion, so it is
                                // written into the Notificacion created just before the loop.
                                factura.generalidades.notificacion.asunto = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades asunto -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "con_copia")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // Several copy addresses cannot use "|" as their own separator,
                                // because that character has already split the settings text.
                                factura.generalidades.notificacion.con_copia = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - generalidades con_copia -" + e);

                                }
                            }
                        }
                        else factura.generalidades.notificacion.con_copia = "";
                    }
                }
            }
            //EN CASO DE QUE EXISTA VALOR_FACTURA
            if (valor_factura != "N/A")
            {
                //creamos una nueva instancia de valor factura para la estructura json(valor por defecto)
                factura.facturas[0].valor_factura = new Valor_Facturavp();
                // Totals form one flat "|"-separated list and must end with "|".
                string[] arraycamposgenerales = valor_factura.Split('|');
                // The rule matches the flat settings list. "valor_base=100|total_factura=119"
                // would be read only as valor_base, because the part after the last "|" is never
                // visited.
                for (int ii = 0; ii < arraycamposgenerales.Length - 1; ii++)
                {
                    string[] arraycampos2 = arraycamposgenerales[ii].Split('=');

                    // valor_total_a_pagar, the three withholding totals and
                    // valor_base_mas_impuestos have no else branch, so "N/A" leaves them at their
                    // default. Every total key after them writes "" for "N/A".
                    if (arraycampos2[0] == "valor_total_a_pagar")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_a_pagar = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura  valor_total_a_pagar" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "valor_total_reteica")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_reteica = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura  valor_total_reteica" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "valor_total_retefuente")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_retefuente = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura  valor_total_retefuente" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "valor_total_reteiva")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_reteiva = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura  valor_total_reteiva" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "valor_base_mas_impuestos")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // valor_base_mas_impuestos is copied as sent. Nothing here checks
                                // it against valor_base or the tax totals.
                                factura.facturas[0].valor_factura.valor_base_mas_impuestos = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_base_mas_impuestos -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "valor_base")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // From valor_base onward every total key has an else branch that
                                // writes "" for "N/A". Those members then go out as empty strings,
                                // not as the class default.
                                factura.facturas[0].valor_factura.valor_base = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_base -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_base = ""; }
                    }
                    else if (arraycampos2[0] == "valor_base_calculo_impuestos")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_base_calculo_impuestos = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_base_calculo_impuestos -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_base_calculo_impuestos = ""; }
                    }
                    else if (arraycampos2[0] == "valor_anticipo")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_anticipo = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_anticipo -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_anticipo = ""; }
                    }
                    else if (arraycampos2[0] == "valor_descuento_total")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_descuento_total = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_descuento_total -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_descuento_total = ""; }
                    }
                    else if (arraycampos2[0] == "valor_total_recargos")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // valor_total_recargos is copied as sent and is never compared
                                // with the surcharge entries built earlier.
                                factura.facturas[0].valor_factura.valor_total_recargos = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_total_recargos -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_total_recargos = ""; }
                    }
                    else if (arraycampos2[0] == "valor_total_impuesto_1")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The four valor_total_impuesto keys map one to one onto the
                                // numbered members of valor_factura. The digit in each key is
                                // matched as part of the literal text, not parsed.
                                factura.facturas[0].valor_factura.valor_total_impuesto_1 = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_1 -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_total_impuesto_1 = ""; }
                    }
                    else if (arraycampos2[0] == "valor_total_impuesto_2")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_impuesto_2 = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_2 -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_total_impuesto_2 = ""; }
                    }
                    else if (arraycampos2[0] == "valor_total_impuesto_3")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_impuesto_3 = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_3 -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_total_impuesto_3 = ""; }
                    }
                    else if (arraycampos2[0] == "valor_total_impuesto_4")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].valor_factura.valor_total_impuesto_4 = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_4 -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.valor_total_impuesto_4 = ""; }
                    }
                    else if (arraycampos2[0] == "total_factura")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // total_factura is text, so a value such as "119000.00" goes out
                                // exactly as written, with no recalculation from the other totals.
                                factura.facturas[0].valor_factura.total_factura = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura total_factura -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].valor_factura.total_factura = ""; }
                    }
                }
            }
            //EN CASO DE QUE EXISTA IMPUESTOS
            if (impuestos != "N/A")
            {
                // Tax groups are separated by ";" and each group must end with ";". Inside a
                // group, fields are separated by "|".
                string[] arraycampoimpuesto = impuestos.Split(';');
                // The tax array size equals the number of ";"-terminated groups. For
                // "codigo_impuesto=1|porcentaje_impuesto=19|;" it is 1.
                factura.facturas[0].impuestos = new Impuestos[arraycampoimpuesto.Length - 1];
                // One Impuestos object is made for each ";"-terminated group, in input order. The
                // array length always equals the number of groups.
                for (int iimps = 0; iimps < arraycampoimpuesto.Length - 1; iimps++)
                {
                    factura.facturas[0].impuestos[iimps] = new Impuestos();
                    // Fields inside one tax group are split on "|" and every part is visited, so
                    // the last field is read even without a trailing "|".
                    string[] arraycampo = arraycampoimpuesto[iimps].Split('|');

                    for (int ii = 0; ii < arraycampo.Length; ii++)
                    {
                        // For
                        // "codigo_impuesto=1|porcentaje_impuesto=19|valor_base_calculo_impuesto=100000|valor_total_impuesto=19000|;"
                        // this group gives code 1 and the three text values "19", "100000" and
                        // "19000".
                        string[] arraycampos2 = arraycampo[ii].Split('=');

                        // Every tax key has an else branch, so "N/A" gives 0 for the code and ""
                        // for each text member. Only a key that is missing altogether leaves the
                        // class default.
                        if (arraycampos2[0] == "codigo_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // An unparsable code keeps 0 and is logged, which is the same
                                    // value "N/A" sets in the else branch.
                                    factura.facturas[0].impuestos[iimps].codigo_impuesto = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - impuestos codigo_impuesto -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].impuestos[iimps].codigo_impuesto = 0; }
                        }
                        else if (arraycampos2[0] == "porcentaje_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The tax percentage stays text, and the tax amount is not
                                    // computed from base and percentage here. All three text
                                    // members come only from their own keys.
                                    factura.facturas[0].impuestos[iimps].porcentaje_impuesto = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - impuestos porcentaje_impuesto -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].impuestos[iimps].porcentaje_impuesto = ""; }

                        }
                        else if (arraycampos2[0] == "valor_base_calculo_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].impuestos[iimps].valor_base_calculo_impuesto = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - impuestos valor_base_calculo_impuesto -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].impuestos[iimps].valor_base_calculo_impuesto = ""; }

                        }
                        else if (arraycampos2[0] == "valor_total_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].impuestos[iimps].valor_total_impuesto = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - impuestos valor_total_impuesto -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].impuestos[iimps].valor_total_impuesto = ""; }

                        }
                    }

                }
            }
            //EN CASO DE QUE EXISTA ENCABEZADO
            if (encabezado != "N/A")
            {
                //creamos una nueva instancia del encabezado para la estructura de la clase json
                factura.facturas[0].encabezado = new Encabezadovp();

                // Notes are only read when encabezado is not "N/A", because the header object they
                // live in is rebuilt just above.
                if (notas != "N/A")
                {

                    // Notes are ";"-terminated groups of "name:value|" pairs. For "a:1|b:2|;" the
                    // output is {'a':'1','b':'2'}.
                    string[] noteguard = notas.Split(';');
                    int ssize = 1;
                    //tratamiento ya que si no hay coincidencias solo genera excepcion de rango vacio
                    if (noteguard.Length > 1)
                    {
                        ssize = noteguard.Length - 1;
                    }
                    else
                    {
                        ssize = noteguard.Length;
                    }
                    
                    // Only one note slot exists. Every ";"-terminated group's pairs are gathered
                    // into nota[0].
                    factura.facturas[0].encabezado.nota = new string[1];
                    for (int i = 0; i < 1; i++)
                    {
                        factura.facturas[0].encabezado.nota[i] = "";
                    }
                    // A notes string with no ";" leaves nota[0] as "".
                    string cadena_a_concatenar = "";
                    // cadena_a_concatenar is declared outside this loop, so pairs build up across
                    // groups, and each group writes nota[0] again with everything gathered so far.
                    // For "a:1|;b:2|;" the first pass writes {'a':'1'} and the second writes
                    // {'a':'1','b':'2'}, which is the value that stays.
                    for (int i = 0; i < noteguard.Length - 1; i++)
                    {
                        // Each group is split on "|" into name:value pairs. The inner loop stops
                        // at Length-1, so the part after the group's last "|" is ignored.
                        string[] notesplit = noteguard[i].Split('|');                        
                        Cadena notca = new Cadena();
                        notca.Relleno = "";
                        factura.facturas[0].encabezado.nota[0] = notca.Relleno;
                        // Single quotes are used as written. The result is a string value that
                        // only looks like JSON, and the serializer escapes it as one string.
                        string linea_auxiliar = "";
                        string totalconcatenado = "";
                        // Pairs are read up to Length-1, so each pair must end with "|"; text
                        // after the last "|" is ignored.
                        for (int ii = 0; ii < notesplit.Length-1; ii++)
                        {
                            // Name and value are split on the first ":", so a value may hold ":";
                            // a pair with no ":" throws outside any try.
                            string[] notesplitvn = notesplit[ii].Split(new[] { ':' }, 2);
                            // Each pair becomes 'name':'value' with single quotes, so "color:rojo"
                            // gives 'color':'rojo'. The name and value are inserted as sent.
                            linea_auxiliar = "'" + notesplitvn[0] + "':'" + notesplitvn[1] + "'";

                            // A comma follows every pair and is removed when the braces are added.
                            // Two pairs give "'a':'1','b':'2'" inside the braces.
                            cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                        }
                        Cadena paracomparar14 = new Cadena();
                        // This drops the trailing comma. Groups that hold no "name:value|" pair so
                        // far leave cadena_a_concatenar empty, and give "{}".
                        totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                        // "<puntoycoma>" stands in for ";" inside note text, because a raw ";"
                        // would already have split the groups. It is restored only after
                        // splitting.
                        factura.facturas[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");
                    }
                }
                else
                {
                    //creamos una nueva nota imputada por si ubiese error en la variable nota o sea enviada en blanco
                    factura.facturas[0].encabezado.nota = new string[1];
                    // With no notes, the header still sends a one-element array holding "", not
                    // null.
                    factura.facturas[0].encabezado.nota[0] = "";
                    Cadena notca = new Cadena();
                    notca.Relleno = "";
                    factura.facturas[0].encabezado.nota[0] = notca.Relleno;
                    OtrosNotas not = new OtrosNotas();


                }

                // Header fields are a flat "|"-terminated list of key=value pairs.
                string[] arraycampoencabezado = encabezado.Split('|');

                //EN CASO DE QUE EXISTA VALORES EN ENCABEZADO
                for (int ii = 0; ii < arraycampoencabezado.Length - 1; ii++)
                {
                    // The header loop runs after the notes, and the two do not interact: notes
                    // only touch nota, and no header key writes nota.
                    string[] arraycampos2 = arraycampoencabezado[ii].Split('=');

                    // Almost every header key has an else that writes "" or a fixed number for
                    // "N/A". metodo_de_pago is the exception and has no else.
                    if (arraycampos2[0] == "id_factura")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // id_factura is copied as text, and it is kept separate from
                                // prefijo; this method never joins the two.
                                factura.facturas[0].encabezado.id_factura = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado id_factura -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.id_factura = ""; }
                    }
                    else if (arraycampos2[0] == "fecha")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // fecha and hora are separate text fields with no parsing, so the
                                // header takes any format the caller sends for either one.
                                factura.facturas[0].encabezado.fecha = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado fecha -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.fecha = ""; }
                    }
                    else if (arraycampos2[0] == "hora")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].encabezado.hora = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado hora -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.hora = ""; }
                    }
                    else if (arraycampos2[0] == "moneda")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // moneda is set only from its own key. cambio_de_moneda.codigo is
                                // filled elsewhere, so the two can disagree if the caller sends
                                // different values.
                                factura.facturas[0].encabezado.moneda = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado moneda -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.moneda = ""; }
                    }
                    else if (arraycampos2[0] == "tipo_factura")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // tipo_factura must be an integer. "N/A" forces 0, while a bad
                                // value keeps the default 0 and is logged.
                                factura.facturas[0].encabezado.tipo_factura = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado tipo_factura -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.tipo_factura = 0; }
                    }
                    else if (arraycampos2[0] == "metodo_de_pago")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // metodo_de_pago has no else branch, so "N/A" leaves it at its
                                // integer default of 0.
                                factura.facturas[0].encabezado.metodo_de_pago = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado tipo_factura -" + e);

                                }
                            }
                        }
                    }
                    else if (arraycampos2[0] == "tipo_de_pago")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // For tipo_de_pago, "N/A" writes 41, the only non-zero fallback in
                                // the header. An unparsable value is logged and leaves the member
                                // as it was, because the assignment never runs.
                                factura.facturas[0].encabezado.tipo_de_pago = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado tipo_de_pago -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.tipo_de_pago = 41; }
                    }
                    else if (arraycampos2[0] == "identificador_de_pago")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // identificador_de_pago stays text, and "N/A" writes "".
                                factura.facturas[0].encabezado.identificador_de_pago = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado tipo_de_pago -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.identificador_de_pago = ""; }
                    }
                    else if (arraycampos2[0] == "numero_resolucion_facturacion")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The resolution number stays text, so leading zeros and any
                                // letters are kept exactly.
                                factura.facturas[0].encabezado.numero_resolucion_facturacion = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado numero_resolucion_facturacion -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.numero_resolucion_facturacion = ""; }
                    }
                    else if (arraycampos2[0] == "fecha_vencimiento")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // fecha_vencimiento is copied without date parsing. It is not
                                // compared with the header's fecha.
                                factura.facturas[0].encabezado.fecha_vencimiento = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado fecha_vencimiento -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.fecha_vencimiento = ""; }
                    }
                    else if (arraycampos2[0] == "numero_orden")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // numero_orden is text, and "N/A" writes "".
                                factura.facturas[0].encabezado.numero_orden = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado numero_orden -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.numero_orden = ""; }
                    }
                    else if (arraycampos2[0] == "prefijo")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // prefijo is copied as sent. It is stored on its own and is never
                                // added to id_factura here.
                                factura.facturas[0].encabezado.prefijo = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - encabezado prefijo -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].encabezado.prefijo = ""; }
                    }
                }
            }

            //EN CASO DE QUE EXISTA INFORMACION_ADQUIRIENTE
            if (informacion_adquiriente != "N/A")
            {
                // Buyer fields are a flat "|"-terminated list. They are applied after the name and
                // RUT arrays below.
                string[] arraycampoinfo = informacion_adquiriente.Split('|');
                //EN CASO DE QUE NO LLEGUE UN ARRAY PERO SI SU REEMPLAZO
                if (resp_calidades_atributos != "N/A")
                {
                    // Each attribute must end with "|". For "O-13|O-15|" the split gives 3 parts
                    // and the array holds "O-13" and "O-15".
                    string[] inf13 = resp_calidades_atributos.Split('|');
                    // Text with no "|" gives a zero-length array, so its single value is lost.
                    factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[(inf13.Length) - 1];
                    // Each attribute is copied as its raw part, and surrounding spaces stay. "O-13
                    // | O-15|" gives "O-13 " and " O-15".
                    for (int iinf13 = 0; iinf13 < (inf13.Length) - 1; iinf13++)
                    {
                        factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[iinf13] = inf13[iinf13];
                    }

                }
                else
                {
                    // "N/A" still sends one empty entry, so the array is never null or empty in
                    // the JSON.
                    factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[1];
                    factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[0] = "";
                }
                //EN CASO DE QUE NO LLEGUE UN ARRAY PERO SI SU REEMPLAZO               
                if (usuario_aduanero != "N/A")
                {

                    // This follows the same "|"-terminated rule as resp_calidades_atributos.
                    string[] inf2 = usuario_aduanero.Split('|');

                    // For "X|Y|" the split gives three parts and a two-element array. "X|Y"
                    // without the final "|" gives a one-element array that holds only "X".
                    factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[(inf2.Length) - 1];
                    for (int iinf2 = 0; iinf2 < (inf2.Length) - 1; iinf2++)
                    {
                        factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[iinf2] = inf2[iinf2];
                    }

                }
                else
                {
                    // "N/A" sends a single "" entry.
                    factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[1];
                    factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[0] = "";
                }
                //EN CASO DE QUE EXISTA NOMBRE
                if (nombre != "N/A")
                {
                    // Name is only built when nombre is not "N/A"; otherwise
                    // informacion_adquiriente.nombre is left as the class default.
                    string[] nombinf = nombre.Split('|');
                    // A new Nombre is created only in this branch, so its four members start at
                    // class defaults and only the keys present in nombre are set.
                    factura.facturas[0].informacion_adquiriente.nombre = new Nombre();
                    // This loop walks every "|" part including the last one, so here, unlike the
                    // flat lists, the final field is kept even without a trailing "|".
                    for (int i = 0; i < nombinf.Length; i++)
                    {
                        // A trailing "|" leaves an empty last part with no "=", and reading [1] on
                        // it throws. Name text must therefore not end with "|".
                        string[] arrayin = nombinf[i].Split('=');
                        // razon_social and the three personal-name keys all write into the same
                        // Nombre, and "N/A" for any of them writes "". For "razon_social=Comercial
                        // SAS", only razon_social is set and the personal-name members stay at
                        // their defaults.
                        if (arrayin[0] == "razon_social")
                        {
                            if (arrayin[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre.razon_social = arrayin[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - informacion_adquiriente razon_social -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].informacion_adquiriente.nombre.razon_social = ""; }
                        }
                        else if (arrayin[0] == "primer_nombre")
                        {
                            if (arrayin[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = arrayin[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - informacion_adquiriente primer_nombre -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = ""; }
                        }
                        else if (arrayin[0] == "segundo_nombre")
                        {
                            if (arrayin[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = arrayin[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - informacion_adquiriente segundo_nombre -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = ""; }
                        }
                        else if (arrayin[0] == "apellido")
                        {
                            if (arrayin[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre.apellido = arrayin[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - informacion_adquiriente apellido -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].informacion_adquiriente.nombre.apellido = ""; }
                        }
                    }
                }

                //EN CASO DE QUE EXISTA VALORES EN INFORMACION_ADQUIRIENTE
                for (int ii = 0; ii < arraycampoinfo.Length - 1; ii++)
                {
                    // Buyer pairs are split on "=" like the other flat lists. The attribute,
                    // customs-user and name arrays were filled above, and no key in this loop
                    // touches them.
                    string[] arraycampos2 = arraycampoinfo[ii].Split('=');

                    // The three identity-type keys are the only integer members of the buyer. All
                    // other buyer keys are text.
                    if (arraycampos2[0] == "tipo_contribuyente")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // tipo_contribuyente, tipo_regimen and tipo_identificacion are
                                // integers. "N/A" sets 0, and a bad value keeps 0 and is logged.
                                factura.facturas[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_1 -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.tipo_contribuyente = 0; }
                    }
                    else if (arraycampos2[0] == "tipo_regimen")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente tipo_regimen -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.tipo_regimen = 0; }
                    }
                    else if (arraycampos2[0] == "tipo_identificacion")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(arraycampos2[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente tipo_identificacion -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.tipo_identificacion = 0; }
                    }
                    else if (arraycampos2[0] == "identificacion")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // identificacion falls back to the text "0" instead of "". It is
                                // the only buyer text member with a non-empty fallback.
                                factura.facturas[0].informacion_adquiriente.identificacion = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente identificacion -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.identificacion = "0"; }
                    }
                    else if (arraycampos2[0] == "correo_electronico")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The buyer's mail address is copied as sent. An address that
                                // contains "=" would be cut at that character by the earlier
                                // split.
                                factura.facturas[0].informacion_adquiriente.correo_electronico = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente correo_electronico -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.correo_electronico = ""; }
                    }
                    else if (arraycampos2[0] == "numero_movil")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.numero_movil = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente numero_movil -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.numero_movil = ""; }
                    }
                    else if (arraycampos2[0] == "nombre_ciudad")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // nombre_ciudad and ciudad are separate keys and members, as are
                                // nombre_departamento and departamento, and nombre_pais and pais.
                                // Each is filled only from its own key, so sending one of a pair
                                // leaves the other at its default.
                                factura.facturas[0].informacion_adquiriente.nombre_ciudad = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente nombre ciudad -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.nombre_ciudad = ""; }
                    }
                    else if (arraycampos2[0] == "nombre_departamento")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.nombre_departamento = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente nombre_departamento -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.nombre_departamento = ""; }
                    }
                    else if (arraycampos2[0] == "nombre_pais")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.nombre_pais = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente nombre pais -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.nombre_pais = ""; }
                    }
                    else if (arraycampos2[0] == "departamento")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.departamento = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente departamento -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.departamento = ""; }
                    }
                    else if (arraycampos2[0] == "zona")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // zona is copied as text, and "N/A" writes "".
                                factura.facturas[0].informacion_adquiriente.zona = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente zona -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.zona = ""; }
                    }
                    else if (arraycampos2[0] == "ciudad")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].informacion_adquiriente.ciudad = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente ciudad -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.ciudad = ""; }
                    }
                    else if (arraycampos2[0] == "direccion")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // The address is copied as sent. It cannot contain "|" or "=",
                                // because those characters split the buyer text before this point.
                                factura.facturas[0].informacion_adquiriente.direccion = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente direccion -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.direccion = ""; }
                    }
                    else if (arraycampos2[0] == "pais")
                    {
                        if (arraycampos2[1] != "N/A")
                        {
                            try
                            {
                                // pais is text. It is independent of nombre_pais, which is read
                                // from its own key.
                                factura.facturas[0].informacion_adquiriente.pais = arraycampos2[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                {
                                    sw.WriteLine("Error factura_nacional - informacion_adquiriente pais -" + e);

                                }
                            }
                        }
                        else { factura.facturas[0].informacion_adquiriente.pais = ""; }
                    }
                }
            }
            //EN CASO DE QUE EXISTA DETALLE DE FACTURA
            if (detalle_factura != "N/A")
            {
                // Line items are ";"-terminated groups of "|" fields. The N-th group pairs with
                // the N-th ";" group in retenciones_detalle.
                string[] detalleFac = detalle_factura.Split(';');
                // A line item with no ";" group of its own in retenciones_detalle ("N/A", or
                // fewer groups than items) gets no withholdings.
                string[] retenciones_detalless = retenciones_detalle.Split(';');
                // One line object is created per ";"-terminated item. Two items need "...|;...|;".
                factura.facturas[0].detalle_factura = new Detalle_Facturavp[detalleFac.Length - 1];
                // The first pass over line items creates each line object and attaches its
                // withholdings. Those are taken from the ";" group at the same index in
                // retenciones_detalle.
                for (int iimps = 0; iimps < detalleFac.Length - 1; iimps++)
                {

                    // The line object must exist before the second pass, which assumes every slot
                    // is already filled.
                    factura.facturas[0].detalle_factura[iimps] = new Detalle_Facturavp();
                    // Within a line, each withholding ends with "!". For
                    // "codigo=6|porcentaje=2.5|!" the split gives 2 parts and one withholding.
                    string[] arraycampo2 = (iimps < retenciones_detalless.Length ? retenciones_detalless[iimps] : "").Split('!');
                    //creamos instancia de retencion_detalle que es una clase de la estructura de datos de la api
                    factura.facturas[0].detalle_factura[iimps].retenciones_detalle = new Retencion_Detalle[(arraycampo2.Length) - 1];

                    // With retenciones_detalle equal to "N/A", the first item receives the text
                    // "N/A", which splits on "!" into a single part and so gives a zero-length
                    // array. Later items fall back to "", with the same result. Two segments
                    // written as "...|!...|!" give two entries, and text after the last "!" is
                    // ignored.
                    for (int ir = 0; ir < (arraycampo2.Length) - 1; ir++)
                    {

                        // Each withholding slot is created before its fields are read, so a
                        // segment with only unknown keys still serializes as an entry with default
                        // members.
                        factura.facturas[0].detalle_factura[iimps].retenciones_detalle[ir] = new Retencion_Detalle();
                        // Fields inside one line withholding are separated by "|".
                        string[] arraycampo = arraycampo2[ir].Split('|');
                        //comienza el recorrido del array apartir de la expresion regular split anteriormente aplicado
                        for (int ii = 0; ii < arraycampo.Length; ii++)
                        {
                            // A segment field splits on "=" like every other list. Only an exactly
                            // matching key leads to reading [1].
                            string[] arraycampos2 = arraycampo[ii].Split('=');

                            if (arraycampos2[0] == "codigo")
                            {
                                if (arraycampos2[1] != "N/A")
                                {
                                    try
                                    {
                                        // The line withholding code is the only integer member
                                        // here. An unparsable value is logged under the
                                        // detalle_factura label and leaves the code at its
                                        // default.
                                        factura.facturas[0].detalle_factura[iimps].retenciones_detalle[ir].codigo = Convert.ToInt32(arraycampos2[1]);
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles codigo  -" + e);

                                        }
                                    }
                                }
                            }
                            else if (arraycampos2[0] == "porcentaje")
                            {
                                if (arraycampos2[1] != "N/A")
                                {
                                    try
                                    {
                                        // The line withholding percentage is copied as text,
                                        // without rounding.
                                        factura.facturas[0].detalle_factura[iimps].retenciones_detalle[ir].porcentaje = arraycampos2[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles porcentaje  -" + e);

                                        }
                                    }
                                }
                            }
                            else if (arraycampos2[0] == "valor_base")
                            {
                                if (arraycampos2[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].detalle_factura[iimps].retenciones_detalle[ir].valor_base = arraycampos2[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles valor base  -" + e);

                                        }
                                    }
                                }
                            }
                            else if (arraycampos2[0] == "valor_retenido")
                            {
                                if (arraycampos2[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].detalle_factura[iimps].retenciones_detalle[ir].valor_retenido = arraycampos2[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles valor retenido  -" + e);

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // This second pass must come after the first, because the first creates the line
                // objects this one fills. Each line's nested objects are created here before any
                // field writes into them.
                for (int iimps = 0; iimps < detalleFac.Length - 1; iimps++)
                {
                    //creamos instancias para las clases en la detalle factura
                    factura.facturas[0].detalle_factura[iimps].valores_unitarios = new Valores_Unitariosvp();
                    // This object and the other nested objects created next to it are made for
                    // every line, whatever input it has. Every line therefore serializes them even
                    // when none of their keys is sent.
                    factura.facturas[0].detalle_factura[iimps].impuestos_detalle = new Impuestos_Detalle();
                    // Each line has one charge-or-discount object, so repeating a cargo_descuento_
                    // key within a line overwrites the earlier value.
                    factura.facturas[0].detalle_factura[iimps].cargo_descuento = new Cargo_Descuento();
                    factura.facturas[0].detalle_factura[iimps].regalo = new Regalo();
                    // codificacion_estandar is filled by four keys. Only cod_grupo_bien_servicio
                    // has a numeric fallback for "N/A".
                    factura.facturas[0].detalle_factura[iimps].codificacion_estandar = new Codificacion_Estandar();

                    // Line fields are separated by "|", and all parts are walked.
                    string[] arraycampo = detalleFac[iimps].Split('|');
                        //Recorremos el array resultante del spplit de |
                        for (int ii = 0; ii < arraycampo.Length; ii++)
                    {
                        // For "numero_linea=1|cantidad=2.5|valor_unitario=1000|descripcion=Caja|;"
                        // the line splits into four pairs plus an empty last part, and the empty
                        // part matches no key.
                        string[] arraycampos2 = arraycampo[ii].Split('=');
                        // marca is copied as text, and "N/A" writes "".
                        if (arraycampos2[0] == "marca")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].marca = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura marca  -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].marca = ""; }
                        }
                        else if (arraycampos2[0] == "modelo")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].modelo = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura modelo  -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].modelo = ""; }
                        }
                        else if (arraycampos2[0] == "cod_grupo_bien_servicio")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // cod_grupo_bien_servicio is an integer. "N/A" sets 999, while
                                    // a bad value keeps 0 and is logged.
                                    factura.facturas[0].detalle_factura[iimps].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + e);

                                    }
                                }
                            }
                            else
                            {
                                factura.facturas[0].detalle_factura[iimps].codificacion_estandar.cod_grupo_bien_servicio = 999;
                            }
                        }
                        else if (arraycampos2[0] == "nombre_grupo_bien_servicio")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].codificacion_estandar.nombre_grupo_bien_servicio = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].codificacion_estandar.nombre_grupo_bien_servicio = ""; }
                        }
                        else if (arraycampos2[0] == "cod_segmento_bien_servicio")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // cod_segmento_bien_servicio and cod_bien_servicio are
                                    // strings, while cod_grupo_bien_servicio is an integer, so
                                    // only the group code is parsed.
                                    factura.facturas[0].detalle_factura[iimps].codificacion_estandar.cod_segmento_bien_servicio = arraycampos2[1];

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].codificacion_estandar.cod_segmento_bien_servicio = ""; }

                        }
                        else if (arraycampos2[0] == "cod_bien_servicio")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].codificacion_estandar.cod_bien_servicio = arraycampos2[1];

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].codificacion_estandar.cod_bien_servicio = ""; }
                        }
                        else if (arraycampos2[0] == "valor_total_detalle_con_cargo_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // Unlike most line fields, this key and the unit, tax, charge
                                    // and gift keys that follow have no else branch, so "N/A"
                                    // leaves them at their default.
                                    factura.facturas[0].detalle_factura[iimps].valor_total_detalle_con_cargo_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_total_detalle_con_cargo_descuento  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_a_pagar")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // Keys that begin with "valores_unitarios_" write into the
                                    // line's Valores_Unitariosvp. The rest of the key names the
                                    // member, and every value stays text.
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_a_pagar = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_a_pagar  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_reteica")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_reteica = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_reteica  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_retefuente")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_retefuente = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_retefuente  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_reteiva")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_reteiva = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_reteiva  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_impuesto_4")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The four unit tax values are separate keys, and their order
                                    // in the text does not matter. Each one is written into its
                                    // own numbered member.
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_impuesto_4 = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_4  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_impuesto_3")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_impuesto_3 = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_3  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_impuesto_2")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_impuesto_2 = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_2  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_impuesto_1")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_impuesto_1 = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_1  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_con_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_con_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_con_descuento  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "valores_unitarios_valor_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].valores_unitarios.valor_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_descuento  -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "impuestos_detalle_valor_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // impuestos_detalle is one object per line, so a line carries
                                    // a single set of tax fields, and a repeated key overwrites
                                    // the earlier one.
                                    factura.facturas[0].detalle_factura[iimps].impuestos_detalle.valor_impuesto = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "impuestos_detalle_valor_base_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].impuestos_detalle.valor_base_impuesto = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "impuestos_detalle_porcentaje_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].impuestos_detalle.porcentaje_impuesto = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "impuestos_detalle_codigo_impuesto")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The line tax code is parsed as an integer, while its base,
                                    // percentage and amount stay text.
                                    factura.facturas[0].detalle_factura[iimps].impuestos_detalle.codigo_impuesto = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura codigo_impuesto -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "cargo_descuento_valor_cargo_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // Keys that begin with "cargo_descuento_" fill the line's
                                    // Cargo_Descuento. The amount, base and percentage stay text.
                                    factura.facturas[0].detalle_factura[iimps].cargo_descuento.valor_cargo_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_cargo_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "cargo_descuento_valor_base_cargo_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].cargo_descuento.valor_base_cargo_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_base_cargo_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "cargo_descuento_porcentaje_cargo_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].cargo_descuento.porcentaje_cargo_descuento = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura porcentaje_cargo_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "cargo_descuento_es_descuento")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // Convert.ToBoolean accepts "true" or "false" in any letter
                                    // case. Anything else, such as "1", throws, is logged, and
                                    // leaves false.
                                    factura.facturas[0].detalle_factura[iimps].cargo_descuento.es_descuento = Convert.ToBoolean(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura es_descuento -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "regalo_precio_referencia")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].regalo.precio_referencia = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura precio_referencia -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "regalo_cod_precio_referencia")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // cod_precio_referencia is parsed as an integer, and
                                    // precio_referencia stays text.
                                    factura.facturas[0].detalle_factura[iimps].regalo.cod_precio_referencia = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura cod_precio_referencia -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "regalo_es_regalo")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // es_regalo uses the same Convert.ToBoolean rule as
                                    // es_descuento. Only "true" or "false", in any letter case, is
                                    // accepted.
                                    factura.facturas[0].detalle_factura[iimps].regalo.es_regalo = Convert.ToBoolean(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura regalo_es_regalo -" + e);

                                    }
                                }
                            }
                        }
                        else if (arraycampos2[0] == "numero_linea")
                        {
                            // numero_linea is taken from the input and not from the line's
                            // position, so the caller chooses the numbering.
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // numero_linea must be an integer. "N/A" sets 0.
                                    factura.facturas[0].detalle_factura[iimps].numero_linea = Convert.ToInt32(arraycampos2[1]);
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura numero_linea -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].numero_linea = 0; }

                        }
                        else if (arraycampos2[0] == "cantidad")
                        {
                            // cantidad is the only decimal member of a line. The other amounts on
                            // the line stay text and are sent exactly as written.
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The input always uses "." as the decimal point. It is
                                    // swapped for SeparadorDecimal before Decimal.Parse, which
                                    // reads the number using the current culture.
                                    factura.facturas[0].detalle_factura[iimps].cantidad = Decimal.Parse(arraycampos2[1].Replace(".",SeparadorDecimal));

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura cantidad -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].cantidad = 0; }
                        }
                        else if (arraycampos2[0] == "unidad_de_cantidad")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].detalle_factura[iimps].unidad_de_cantidad = arraycampos2[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura unidad_de_cantidad -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].unidad_de_cantidad = ""; }
                        }
                        else if (arraycampos2[0] == "valor_unitario")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // valor_unitario is text and is not multiplied by cantidad.
                                    // valor_total_detalle comes from its own key.
                                    factura.facturas[0].detalle_factura[iimps].valor_unitario = arraycampos2[1];

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor_unitario -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].valor_unitario = ""; }
                        }
                        else if (arraycampos2[0] == "descripcion")
                        {

                            // "Caja<intercalado>Azul<salto>Grande" becomes "Caja ~|~ Azul \r\n
                            // Grande". The serializer later writes the CR and LF as escape
                            // sequences inside the JSON string.
                            if (arraycampos2[1] != "N/A")
                            {
                                //reemplazamos las marcas de la cadena por sus caracteres especiales
                                string d = arraycampos2[1];
                                try
                                {
                                    // The markers "<inicio>", "<intercalado>", "~*~" and "<salto>"
                                    // stand in for text that the separators would otherwise break.
                                    // They become spaced "~|~" runs and a CRLF line break.
                                    factura.facturas[0].detalle_factura[iimps].descripcion = d.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura descripion -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].descripcion = ""; }
                        }
                        else if (arraycampos2[0] == "valor_total_detalle")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // The line total is copied as sent and is not checked against
                                    // quantity or unit value.
                                    factura.facturas[0].detalle_factura[iimps].valor_total_detalle = arraycampos2[1];

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura valor total detalle -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].valor_total_detalle = ""; }
                        }
                        else if (arraycampos2[0] == "nota_detalle")
                        {
                            if (arraycampos2[1] != "N/A")
                            {
                                try
                                {
                                    // nota_detalle is copied as sent, without the marker
                                    // replacement that descripcion receives.
                                    factura.facturas[0].detalle_factura[iimps].nota_detalle = arraycampos2[1];

                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error factura_nacional - detalle_factura nota_detalle -" + e);

                                    }
                                }
                            }
                            else { factura.facturas[0].detalle_factura[iimps].nota_detalle = ""; }
                        }
                    }
                }
            }

            // Serialization happens after every block is filled. Members that were never set go
            // out as null and are not omitted.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(factura, Newtonsoft.Json.Formatting.None);
            // Formatting.None writes no indentation or line breaks, and any CR or LF from
            // descripcion is escaped inside string values, so the JSON is one line. That keeps
            // each invoice on its own line in json.txt. Trim only strips outer whitespace.
            json = json.Trim();
            // The token is sent with a leading space before "Bearer".
            string bearer = " Bearer " + token;
            // urlp here is either the caller's URL or the test URL chosen at the start.
            var client = new RestClient(urlp);
            // The request has no resource path of its own, so the POST goes to the full address
            // held in urlp.
            var request = new RestRequest(Method.POST);
            // The accept header asks for a JSON reply, but the method returns the reply text
            // without parsing it.
            request.AddHeader("accept", "application/json");
            // HTTP header names are not case sensitive, so the lowercase "authorization" name is
            // the standard Authorization header.
            request.AddHeader("authorization", bearer);
            string body = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";
            // The result of this replacement is not the body that gets sent. The same template is
            // rebuilt inline in the AddParameter calls below.
            body = body.Replace("factura", json).Replace("documentoobligado", documento_obligado);
            // Only an exactly empty testid picks this production branch. Any other value, even
            // whitespace, picks the test body and the test URL chosen at the start. With
            // ParameterType.RequestBody, RestSharp sends the string as the raw body and uses the
            // parameter name as the Content-Type. Each delimiter line is "--" followed by the
            // boundary from that type, and the closing one adds "--" at the end, as
            // multipart/form-data requires.
            if (testid == "")
            {
                // In production the body has two form parts, documento_obligado and data. The data
                // part holds the invoice JSON with no per-part content type.
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", json).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
            }
            else
            {
                // The test body adds a third part, testSetId, that carries the testid value.
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", json).Replace("documentoobligado", documento_obligado).Replace("TESTID", testid), ParameterType.RequestBody);
            }

            // valRespuesta is declared outside the try so the return statement can see it after
            // either outcome.
            string valRespuesta = "";
            try
            {
                // Execute runs synchronously and blocks until a reply arrives or the call fails.
                // An HTTP error status comes back as a response, not an exception, so its body
                // text is returned the same way as a success.
                IRestResponse response = client.Execute(request);
                // A failed or unreachable call that does not throw still returns whatever Content
                // holds, which may be empty.
                valRespuesta = response.Content.ToString();
            }
            catch (Exception ex)
            {
                // Exceptions from the call are appended to ErrorDll.json as plain text, not as
                // JSON. The method then returns "".
                string pathname = ("ErrorDll.json");
                // ErrorDll.json is opened in append mode relative to the working directory, so
                // exceptions from separate calls pile up in one file.
                using (StreamWriter sw = new StreamWriter(pathname, true))
                {

                    // WriteLine on the exception writes its ToString, which includes the type,
                    // message, inner exceptions and stack trace.
                    sw.WriteLine(ex);
                }
                // The same exception text also goes to standard output through the composite "{0}"
                // format.
                Console.WriteLine("{0} Exception caught.", ex);
            }
            // The serialized invoice is appended to json.txt on every call, whether or not the
            // post succeeded.
            using (StreamWriter sw = new StreamWriter("json.txt", true))
            {
                // Only the serialized invoice is written here. The token, URL and multipart
                // wrapper are not.
                sw.WriteLine(json);
            }
            // The reply is returned as raw text for the caller to interpret. This method does not
            // check whether the service accepted the invoice.
            return valRespuesta;
        }
    }
}
