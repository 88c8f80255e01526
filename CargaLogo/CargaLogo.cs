using System;
using System.IO;

namespace CargaLogo
{
	public class CargaLogo
	{
		public CargaLogo()
		{
		}
		
		/* Envía secuencia de imprimir logo vectorial.
		 * ("Imprimir logo").
		*/
		public static string ImprimeLogo(int centro, string puerto, bool logoCentrado)
		{
		    IIOO.Impresor2 loPrn = new IIOO.Impresor2();
			string lcRet = null;
			byte[] data = new byte[1];
			
			loPrn.PropietarioImpresion = " ImprimeLogo ";
			loPrn.Impresora = puerto;
			loPrn.IniciaImpresion();
			
			if (!loPrn.ImpresionIniciada)
			{
				lcRet = loPrn.UltimoError;
			}
			else
			{
				/* Centra el Logo */
				if (logoCentrado)
				{
					data[0] = (byte)29;
					loPrn.EnviarBytesImpresor(data);
					data[0] = (byte)76;
					loPrn.EnviarBytesImpresor(data);
					// Margin low byte; checked throws OverflowException when centro is outside
					// 0..255. The print job is ended before that exception reaches the caller.
					try { data[0] = checked((byte)centro); }
					catch (OverflowException) { loPrn.TerminaImpresion(); throw; }
					loPrn.EnviarBytesImpresor(data);
					// Margin high byte is always zero, so the left margin tops out at 255 units.
					data[0] = (byte)0;
					loPrn.EnviarBytesImpresor(data);
				}
                /* Selecciona el logo 1 en memoria */
				data[0] = (byte)29;
				loPrn.EnviarBytesImpresor(data);
				data[0] = (byte)47;
				loPrn.EnviarBytesImpresor(data);
				data[0] = (byte)48;
				loPrn.EnviarBytesImpresor(data);
                /* Restablece el margen izquierdo */
                if (logoCentrado)
                {
                    // Sends the same margin command with value 0 so the text printed after the
                    // logo starts at the left edge again.
                    data[0] = (byte)29;
                    loPrn.EnviarBytesImpresor(data);
                    data[0] = (byte)76;
                    loPrn.EnviarBytesImpresor(data);
                    data[0] = (byte)0;
                    loPrn.EnviarBytesImpresor(data);
                    data[0] = (byte)0;
                    loPrn.EnviarBytesImpresor(data);
                }
				loPrn.TerminaImpresion();
			}

			// Null means the logo was sent; otherwise it holds the printer's last error text.
			return lcRet;
		}
		
		/*--------------------------------------------
		' Carga el arcchivo a Memoria 
		' CargaLogo
		' Este procedimiento tiene por intención cargar un
		' archivo de logo (grw) a la memoria del impresor.
		' El logo se carga en impresoras del tipo legacy,
		' compatible con comandos de SII modelo SRP-350.
		' Entrada : Puerto Impresora, ancho, alto y archivo del logo
		'--------------------------------------------*/
        public static string CargaArchivoLogo(string puerto, int ancho, int alto, string nombreArchivo)
        {
            string lcRet;

            int estado;
            IIOO.Impresor2 osPrn = new IIOO.Impresor2();
            byte[] readarr;
            long fl;
            int gp;
            FileStream sr = null;
            BinaryReader br = null;
            try
            {
                lcRet = null;

                /******************* Lee los valores del logo ************/
                sr = new FileStream(nombreArchivo, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                br = new System.IO.BinaryReader(sr);

                readarr = new byte[sr.Length];

                br.Read(readarr, 0, (int)(sr.Length));
                /* Armo Variables de tamaño ancho x alto */
                /* Convierte ancho en formato imprimible */
                fl = (long)(Math.Round(Math.Floor(ancho / 8.0)));
                ancho = checked((int)((fl) * 8));

                /* Convierte alto en formato imprimible */
                gp = checked((int)(Math.Round(Math.Floor(alto / 8.0))));

                osPrn.PropietarioImpresion = " CargaLogo ";
                osPrn.Impresora = puerto;
                osPrn.IniciaImpresion();
                if (!osPrn.ImpresionIniciada)
                {
                    lcRet = osPrn.UltimoError;
                }
                else
                {
                    /**********************  Inicio: Envía el Logo ************/
                    /* Limpia el Buffer */
                    byte[] data = new byte[2];
                    // Sends ESC @ to reset the printer before the logo is defined.
                    data[0] = (byte)27;
                    data[1] = (byte)64;
                    estado = osPrn.EnviarBytesSinConvertirImpresor(data);
                    if (estado == -1)
                    {
                        lcRet = osPrn.UltimoError;
                        sr.Close();
                        br.Close();
                        return lcRet;
                    }

                    byte[] data2 = new byte[4];
                    data2[0] = (byte)29;
                    data2[1] = (byte)42;
                    // Checked casts throw when fl or gp exceed 255; the catch below ends the job
                    // and turns that into the returned message.
                    data2[2] = checked((byte)(fl));
                    data2[3] = checked((byte)(gp));

                    osPrn.EnviarBytesSinConvertirImpresor(data2);

                    /* Envía Datos a la impresora */
                    readarr = (byte[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(readarr, new byte[checked(gp * ancho + 1)]);
                    osPrn.EnviarBytesSinConvertirImpresor(readarr);

                    osPrn.TerminaImpresion();
                    // Only this path returns "Ok"; every other path returns an error message.
                    lcRet = "Ok";

                    /**********************  Fin: Envía el Logo ************/
                }

                sr.Close();
                br.Close();
            }
            catch (Exception oExc)
            {
                // The print job and the logo file are not left open.
                osPrn.TerminaImpresion();
                if (sr != null) sr.Close();
                lcRet = oExc.Message;
            }
            return lcRet;
        }
    } // fin Class CargaLogo
}
