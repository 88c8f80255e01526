using System;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Linq.Expressions;
using System.Threading;
using System.Runtime.InteropServices;
using System.Drawing.Printing;

namespace CargaLogo.IIOO
{
    public class ImpresorDeStrings
    {
        private string _texto;
        private System.Collections.ArrayList _arrayTexto;
        private string _impresora;
        //se necesitan estos datos para las impresoras RAW
        private IntPtr  hPrinter;
        /// <summary>
        /// Field order must match the Win32 DOC_INFO_1W layout: document name, output file, data
        /// type. A null output file sends the job to the printer rather than to a file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DOCINFOW
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDataType;
        }
        private DOCINFOW di ;

        //se necesitan los imports de las rutinas de la biblioteca winspool.Drv
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true,CallingConvention =CallingConvention.StdCall)]
		public static extern bool OpenPrinter(string src, ref IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

		//Asigna un trabajo de impresion en spool
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, ref DOCINFOW pDI);
		//Cierra un trabajo de impresion
        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);
		//Asigna una pagina lógica a un trabajo de impresion
        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool StartPagePrinter(IntPtr hPrinter);
		//Cierra una página lógica de un trabajo de impresion
        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);
		//Escribe los datos en la impresora
        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, ref Int32 dwWritten);
        int centroX;

        public ImpresorDeStrings()
        {
            di.pDocName  = "impresion";
            // RAW makes the spooler pass the bytes unchanged, so ESC/POS commands reach the
            // printer as written.
            di.pDataType = "RAW";
        }
        public string Impresora
        {
            get
            {
                return _impresora;
            }
            set
            {
                _impresora = value;
            }
        }
        public string Texto
        {
            get
            {
                return _texto;
            }
            set
            {
                _texto = value;
            }
        }
        public System.Collections.ArrayList ArrayTexto
        {
            get
            {
                return _arrayTexto;
            }
            set
            {
                _arrayTexto = value;
            }
        }
        public string quienEnvia
        {
            get
            {
                return di.pDocName;
            }
            set
            {
                // Imprime and ImprimeArray overwrite pDocName, so this name only shows for jobs
                // started some other way.
                di.pDocName = "Impresion - " + value;
            }
        }
        public bool Imprime()
        {
            bool m_resultado=false;
            try
            {
                //Parametro para identificar la impresion en el administrador de trabajos de impresion
                di.pDocName = "Impresión Completa";
                //Se envia el texto a imprimir a la función de impresión RAW
                m_resultado = enviaCadena(_texto,true);
            }
            catch (Exception exc)
            {
                // Any exception while sending is reported as false.
                return false;
            }
            return m_resultado;
        }

        public bool ImprimeArray()
        {
            bool m_resultado = false;
            try
            {
                //Parametro para identificar la impresion en el administrador de trabajos de impresion
                di.pDocName = "Impresión completa";
                //Se envia el texto a imprimir a la función de impresión RAW
                m_resultado = enviaArreglo(_arrayTexto,true);
            }
            catch (Exception exc)
            {
                return false;
            }
            return m_resultado;
        }

        //Devuelve un arreglo con las impresoras instaladas en el equipo
        public string[] impresorasDisponibles
        {
            get
            {
                System.Collections.ArrayList m_resultado = new System.Collections.ArrayList();
                foreach (string m_impresora in PrinterSettings.InstalledPrinters)
                {
                    m_resultado.Add(m_impresora);
                }
                // Returns an empty array when no printers are installed.
                return (string[])m_resultado.ToArray(typeof(string));
            }
        }

        //Envia una cadena a la impresora
        private bool SendBytesToPrinter(IntPtr pBytes, Int32 dwCount)
        {
            bool m_retorno;
            Int32 dwWritten = 0;
            m_retorno = WritePrinter(hPrinter, pBytes, dwCount, ref dwWritten);
            return m_retorno;
        }
        
        public bool enviaCadena(string szString)
        {
            return enviaCadena(szString, false);
        }
        public bool enviaArreglo(System.Collections.ArrayList szArray)
        {
            return enviaArreglo(szArray,false);
        }
        public bool enviaCadena(string szString,bool unicaImpresion)
        {
            bool m_resultado=false;
            Int32 dwCount;
            
            // Latin-1 gives each character 0-255 one byte of the same value, so accented text and
            // control codes reach the printer as written, with no terminating null.
            byte[] m_buffer = Encoding.GetEncoding(28591).GetBytes(szString);
            dwCount = m_buffer.Length;
            IntPtr pBytes = Marshal.AllocCoTaskMem(dwCount);
            Marshal.Copy(m_buffer, 0, pBytes, dwCount);
            if (unicaImpresion)
            {
                // Returns true only when opening, sending and closing all succeed. A job that was
                // started is always ended, even when the write fails.
                if (this.iniciaImpresion())
                    m_resultado= SendBytesToPrinter(pBytes, dwCount) & this.terminaImpresion();
            }
            else
            {
                // Writes into whatever job hPrinter already holds. iniciaImpresion must have run
                // first, or the write fails.
                m_resultado = SendBytesToPrinter(pBytes, dwCount);
            }
            Marshal.FreeCoTaskMem(pBytes);
            return m_resultado;
        }
        public bool enviaArreglo(System.Collections.ArrayList szArray, bool unicaImpresion)
        {
            bool m_resultado = false;
            try
            {
                // Latin-1, as enviaCadena sends a string: accented text is not turned into '?'.
                System.Text.Encoding buffer = System.Text.Encoding.GetEncoding(28591);
                byte[] m_buffer;
                // Like enviaCadena: one whole job when unicaImpresion, ended even when a write
                // fails, else into the job already open; a failed step stops the rest.
                bool m_iniciado = unicaImpresion && this.iniciaImpresion();
                bool m_enviado = !unicaImpresion || m_iniciado;
                for (int i = 0; i <= szArray.Count - 1 && m_enviado; i++)
                {
                    m_buffer = buffer.GetBytes(szArray[i].ToString());
                    IntPtr pBytes = Marshal.AllocCoTaskMem(m_buffer.Length);
                    Marshal.Copy(m_buffer, 0, pBytes, m_buffer.Length);
                    m_enviado = this.SendBytesToPrinter(pBytes, m_buffer.Length);
                    Marshal.FreeCoTaskMem(pBytes);
                }
                m_resultado = m_iniciado ? m_enviado & this.terminaImpresion() : m_enviado;
            }
            catch (Exception)
            {
            }
        return m_resultado;
        }
        
        public void CargaLogo(string Archivo, int rx, int ry)
        {
            byte[] lee;
            int dwCount;
            Archivo m_logo = new Archivo(Archivo, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            IntPtr pBytes=new IntPtr(0);
            if (m_logo.Abierto)
            {
                lee = m_logo.LeeArchivoBinario();
                // An unreadable or empty read opens no print job.
                if (lee != null)
                    if(iniciaImpresion())
                    {
                        //Reinicia la impresora para borrar anteriores mapas de bits
                        this.enviaCadena("" + (char)27 + ((char)64), false);
                        //Se ajustan las dimensiones del logo tipo a impresiones de la pantalla
                        int m_ajusteX = (int)(Math.Round(Math.Floor(rx / (double)8)));
                        int m_ajusteY = (int)(Math.Round(Math.Floor(ry / (double)8)));
                        // Rounds the width down to a whole multiple of 8 dots, e.g. 203 becomes
                        // 200. The height keeps only its 8-dot count.
                        rx = m_ajusteX * 8;
                        //calcula el centro del papel de la impresora
                        this.centroX = (int)(Math.Round((510 - rx) / (double)2));
                        // GS * takes the logo size in units of 8 dots as two single bytes. For rx
                        // = 200 and ry = 100 it sends 25 and 12, so each must stay within 0-255.
                        // It goes out inside the job already opened above.
                        this.enviaCadena((char)(29) + "*" + (char)m_ajusteX + (char)m_ajusteY + "");
                        dwCount = lee.Length;
                        try
                        {
                            // WritePrinter takes an unmanaged pointer, so the file bytes are
                            // copied into COM task memory first.
                            pBytes = Marshal.AllocCoTaskMem(dwCount);
                            Marshal.Copy(lee, 0, pBytes, dwCount);
                            this.SendBytesToPrinter(pBytes, dwCount);
                            Marshal.FreeCoTaskMem(pBytes);
                        }
                        catch (Exception)
                        {
                        }
                        // Runs even if the copy or write threw, so the job opened above is still
                        // ended and the handle closed.
                        this.terminaImpresion();
                    }
                m_logo.Dispose();
            }
        }
        /// <summary>
        /// Esta función imprime el logo en el buffer de la impresora
        /// se debe haber subido previamente a un mapa de bits el código del logo
        /// </summary>
        /// <param name="rx"></param>
        public void ImprimeLogo(int rx)
        {
            //calcula el centro del papel de la impresora
            this.centroX = (int)(Math.Round((510 - rx) / (double)2));
            //Como se usa la función ESC/POS de Epson la posición x del logo
            //ya se ajustó en tiempo de subida previa
            this.centroX = 0;
            //Se ubica el logo en el sitio de su impresión en la posición Y
            this.enviaCadena((char)(29) + "L" + (char)(centroX) + (char)(0));
            //Imprime el logo
            this.enviaCadena((char)(29) + "/" + (char)48);
            //restaura el margen
            this.enviaCadena((char)(29) + "L" + (char)(0) + (char)(0));
        }
        /// <summary>
        /// Opens the printer, starts a level-1 document, then a page. The handle lives in a field,
        /// so one instance holds only one open job at a time.
        /// </summary>
        public bool iniciaImpresion()
        {
            bool m_resultado = false;
            if (OpenPrinter(_impresora, ref hPrinter, IntPtr.Zero))
            {
                if (StartDocPrinter(hPrinter, 1, ref di))
                    if (StartPagePrinter(hPrinter))
                    {
                        m_resultado = true;
                    }
                // A job that cannot start releases the printer it opened.
                if (!m_resultado) ClosePrinter(hPrinter);
            }
            return m_resultado;
        }
        /// <summary>
        /// Closes in reverse order of iniciaImpresion: page, then document, then handle.
        /// </summary>
        public bool terminaImpresion()
        {
            bool m_resultado = false;
            if (EndPagePrinter(hPrinter))
                if (EndDocPrinter(hPrinter))
                    if (ClosePrinter(hPrinter))
                    {
                        m_resultado = true;
                    }
            return m_resultado;
        }
    }
}
