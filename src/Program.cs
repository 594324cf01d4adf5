/*
 * Writes received text to a file, and gets a token by parsing the JSON reply of consulta_obligado;
 * the token is returned only when that reply's error code is "0".
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using RestSharp;
using RestSharp.Authenticators;
using Spire.Pdf.Graphics.Fonts;
using System.Security.Policy;
using Spire.Pdf.Tables;
using System.Drawing;
using belritro;
using Gma.QrCodeNet.Encoding;
using System.Security.Claims;
using Newtonsoft.Json;
using Spire.Pdf.Graphics;
using Spire.Pdf;
using Spire.Pdf.General.Find;
using Image = System.Drawing.Image;

namespace belritro
{
    public partial class Program
        {
            public Dictionary<int, String> fuentes;

            public String recibe(String entrada, String archivo)
            {

                // WriteAllText creates the file or overwrites it, and the same input string is
                // then returned.
                System.IO.File.WriteAllText(archivo, entrada);

                return entrada;
            }

            public String gettoken(String obligado, String clave)
            {
                // s stays empty unless cod_error equals "0", so an error reply yields an empty
                // string rather than a token.
                string s = "";
                string cadena = "";
                cadena = consulta_obligado(obligado, clave);

                dynamic data2 = JsonConvert.DeserializeObject(cadena);
                var error = data2.cod_error;
                var descripcion = data2.descripcion_error;

                if (error == "0")
                {

                    s = data2.resultado.token;

                };
                return s;
            }

        }
    }
