using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing.Printing;

namespace CargaLogo.IIOO
{
	/// <summary>
	/// Acceso al puerto de impresión a bajo nivel soporta:
	/// + Nombres de equipos y resursos compartidos UNC.
	/// API es compatible con Windows 95+ y NT 4.0+.
	/// </summary>
	public class Impresor2
	{
		/// <summary>
		/// Información de la impresión.
		/// <seealso cref="http://www.eggheadcafe.com/forumarchives/vbapi/Apr2004/post24905336.asp">Obtener información de la impresora</seealso>		
		/// </summary>
		public struct DOCINFO
		{
			/// <summary>
			/// The spooler reads these three fields as ANSI strings, so each is marshalled as LPStr
			/// and a null pointer is passed where a field is null.
			/// </summary>
			[MarshalAs(UnmanagedType.LPStr)]
			public string pDocName; // Nombre del documento
			[MarshalAs(UnmanagedType.LPStr)]
			public string pOutputFile; // Nombre del archivo de salida
			[MarshalAs(UnmanagedType.LPStr)]
			public string pDatatype; // Tipo de datos
		}

		/// <summary>
		/// Set only by the send, start, array and logo methods; TerminaImpresion never clears it, so
		/// it may describe an earlier job.
		/// </summary>
		private string _ultimoError; // Almacenará la descripcón del último error ocurrido
		/// <summary>
		/// True only between a successful StartDocPrinterA and the next TerminaImpresion, which
		/// always resets it, even when a close call throws.
		/// </summary>
		private bool _impresionIniciada; // ¿La impresión ya ha emrendido su marcha?
		private string _impresora; // Impresora a la que se le enviará trabajo
		private int centroX; // Posición horizontal del origen del logo
		
        /// <summary>
        /// The handle is passed as int, so every P/Invoke here assumes it fits in 32 bits.
        /// </summary>
        [DllImport("Kernel32.DLL", CharSet=CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
        private static extern int GetLastError();

		/// <summary>
		/// VBByRefStr passes the name by reference, so the field set through Impresora is what
		/// OpenPrinterA receives.
		/// </summary>
		[DllImport("winspool.drv", CharSet=CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
		private static extern int OpenPrinterA(
			[MarshalAs(UnmanagedType.VBByRefStr)] ref string pPrinterName,
			ref int phPrinter,
			int pDefault);

		[DllImport("winspool.drv", CharSet=CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
		private static extern int WritePrinter(
			int hPrinter,
			ref byte pBuf,
			int cdBuf,
			ref int pcWritten);

		/// <summary>
		/// Level 1 tells the spooler to read the pointer as this three-string DOCINFO layout.
		/// </summary>
		[DllImport("winspool.drv",CharSet = CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
		private static extern int StartDocPrinterA(
			int hPrinter,
			int Level,
			ref DOCINFO pDocInfo);

		[DllImport("winspool.drv",CharSet = CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
		private static extern int ClosePrinter(int hPrinter);

		/// <summary>
		/// Inicializa la información del documento a imprimir en modo RAW.
		/// </summary>
		public Impresor2()
		{
			_impresionIniciada=false;
			// A datatype of RAW makes the spooler pass the bytes to the printer unchanged, which
			// the control codes in ImprimeLogo depend on.
			MyDocInfo=new DOCINFO();
			MyDocInfo.pDocName="Impresion";
			MyDocInfo.pDatatype="RAW";
			// A null output file sends the job to the printer port rather than to a file.
			MyDocInfo.pOutputFile=null;
		}

		/// <summary>
		/// Busca y encuentra las impresoras instaladas en el sistema.
		/// <seealso cref="http://www.eggheadcafe.com/forumarchives/vbapi/Apr2004/post24905336.asp">Obtener lista de impresoras</seealso>
		/// </summary>
		public string[] impresorasDisponibles
		{
			get
			{
				ArrayList impresoras=new ArrayList();
				PrinterSettings.StringCollection lasImpresoras;
				lasImpresoras=PrinterSettings.InstalledPrinters;
				foreach ( string esteIterador in lasImpresoras ) impresoras.Add(esteIterador);
				return (string[])impresoras.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Permite enviar un arreglo de cadenas al puerto de impresión.
		/// </summary>
		/// <param name="szArray">Arreglo de información a imprimir</param>
		/// <param name="iniciar">¿Queremos que inicie la impresión?</param>
		/// <param name="terminar">¿Queremos que termine la impresión?</param>
		/// <returns>¿Se pudo imprimir el arreglo?</returns>
		public bool ImprimeArreglo(ArrayList szArray, bool iniciar=true, bool terminar=true)
		{
			try
			{
				byte [] szTemp;
				// Latin-1 gives each character 0-255 one byte of the same value, as ImprimeLogo does.
				Encoding Texto = Encoding.GetEncoding(28591);
				// With iniciar false the caller must already have started the job, or nothing is
				// sent and false is returned. A job already open is printed into, not opened again.
				if ( iniciar && !ImpresionIniciada ) IniciaImpresion();
				if ( ImpresionIniciada )
					for (int i=0;i<=szArray.Count-1;i++)
					{
						szTemp=Texto.GetBytes(szArray[i].ToString());
						// Empty items are skipped because EnviarBytesImpresor indexes Data[0] and
						// would throw on an empty array.
						if ( szTemp.Length > 0 ) EnviarBytesImpresor(szTemp);	
					}
				else
				{
					_ultimoError="No es posible iniciar la impresora "+_impresora;
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				_ultimoError="No es posible iniciar la impresora "+_impresora;
				return false;
			}
			finally
			{
				// Runs on every path, including the failure returns, so with terminar true the job
				// is always closed before returning.
				if ( terminar ) TerminaImpresion();
			}
		}

		/// <summary>
		/// Propiedad que nos indica el último error ocurrido.
		/// </summary>
		public string UltimoError
		{
			get
			{
				return _ultimoError;
			}
			set
			{
				_ultimoError=value;
			}
		}

		/// <summary>
		/// Informa u obtiene una propiedad que mantiene indica si la impresión se ha iniciado.
		/// </summary>
		public bool ImpresionIniciada
		{
			get
			{
				return _impresionIniciada;
			}
			set
			{
				_impresionIniciada=value;
			}
		}

		/// <summary>
		/// Informa u obtiene el propietario de la impresión que realizamos.
		/// </summary>
		public string PropietarioImpresion
		{
			get
			{
				return MyDocInfo.pDocName;	
			}
			set
			{
				// The getter returns the stored name with this prefix, so reading and writing back
				// adds the prefix again.
				MyDocInfo.pDocName="Impresión - "+value;
			}
		}

		/// <summary>
		/// Informa u obtiene el nombre de la impresora física o de una impresora de red.
		/// </summary>
		public string Impresora
		{
			get
			{
				return _impresora;
			}
			set
			{
				_impresora=value;
			}
		}

		/// <summary>
		/// Permite iniciar la impresión del carro de entrada, iniciar un documento y una página a la impresora especificada.
		/// </summary>
		/// <returns>¿Pudimos o no iniciar la impresión?</returns>
		public bool IniciaImpresion()
		{
			try
			{
				// A return of 0 means failure; the handle written into PrinterHandle is only used
				// after both calls succeed.
				if ( OpenPrinterA(ref _impresora,ref PrinterHandle,0) != 0 )
				{
					if (StartDocPrinterA(PrinterHandle,1,ref MyDocInfo) != 0 )
					{
						ImpresionIniciada=true;
						return true;
					}
					else
					{
						// The job did not start, so TerminaImpresion would not close the printer:
						// it is closed here.
						ClosePrinter(PrinterHandle);
						_ultimoError="No es posible iniciar la impresora "+_impresora;
						return false;
					}
				}
				else
				{
					_ultimoError="No es posible iniciar la impresora "+_impresora;
					return false;
				}
			}
			catch (Exception e)
			{
				// _ultimoError is left as it was when an exception occurs here.
				return false;
			}
		}

		private DOCINFO MyDocInfo;
		private int PrinterHandle; 			// Handle de la impresora

		/// <summary>
		/// Termina la impresión cerrando la página, el documento y la impresora
		/// si la impresión se había iniciado.
		/// </summary>
		public void TerminaImpresion()
		{	
			try
			{
				if ( ImpresionIniciada )
				{
					// No page is ever started, yet the page is ended before the document, and the
					// document before the printer is closed; their results are ignored.
					EndPagePrinter(PrinterHandle);
					EndDocPrinter(PrinterHandle);
					ClosePrinter(PrinterHandle);
				} 
			}
			finally
			{
				ImpresionIniciada=false;
			}
		}

		[DllImport("winspool.drv",CharSet = CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
		private static extern int EndDocPrinter(int hPrinter);
		
		[DllImport("winspool.drv",CharSet = CharSet.Ansi, ExactSpelling=true, SetLastError=true)]
		private static extern int EndPagePrinter(int hPrinter);

		/// <summary>
		/// Permite enviar un bloque de caracteres al puerto de impresión.
		/// Si la impresión no se puede iniciar devuelve -1; si la escritura
		/// falla se termina la impresión y se genera un error.
		/// </summary>
		/// <param name="Data">Arreglo de información a imprimir</param>
		/// <returns>El número de bytes escritos</returns>
		public int EnviarBytesImpresor(byte[] Data)
		{
			// Starts a job on demand, so a single call with no prior IniciaImpresion opens a job
			// that stays open until TerminaImpresion.
			if ( !ImpresionIniciada ) IniciaImpresion();
			int bytes_escritos=0;
			int result;
			if ( ImpresionIniciada )
				result=WritePrinter(PrinterHandle,ref Data[0],Data.Length,ref bytes_escritos);
			else
			{
				_ultimoError="No es posible iniciar la impresora "+_impresora;
				// -1 tells the caller nothing was written; 0 or more is the count the spooler
				// reported.
				return -1;
			}
			// On a failed write its Win32 error code is read, the job is closed so the handle is
			// released, then that code is raised as a VB runtime error.
			if ( result == 0)
			{
				int error=GetLastError();
				TerminaImpresion();
				Microsoft.VisualBasic.Information.Err().Raise(error,null,null,null,null);
			}
			return bytes_escritos;
		}

		/// <summary>
		/// Permite enviar un bloque de caracteres al puerto de impresión.
		/// Si la impresión no se puede iniciar devuelve -1; si la escritura
		/// falla se termina la impresión y se genera un error.
		/// </summary>
		/// <param name="Data">Arreglo de información a imprimir</param>
		/// <returns>El número de bytes escritos</returns>
		public int EnviarByteImpresor(byte[] Data)
		{
			if ( !ImpresionIniciada ) IniciaImpresion();
			int bytes_escritos=0;
			int result;
			if ( ImpresionIniciada )
				result=WritePrinter(PrinterHandle,ref Data[0],Data.Length,ref bytes_escritos);
			else
			{
				_ultimoError="No es posible iniciar la impresora "+_impresora;
				return -1;
			}
			if ( result == 0)
			{
				int error=GetLastError();
				TerminaImpresion();
				Microsoft.VisualBasic.Information.Err().Raise(error,null,null,null,null);
			}
			return bytes_escritos;
		}

		/// <summary>
		/// Permite enviar un bloque de caracteres al puerto de impresión.
		/// Si la impresión no se puede iniciar devuelve -1; si la escritura
		/// falla se termina la impresión y se genera un error.
		/// </summary>
		/// <param name="Data">Arreglo de información a imprimir</param>
		/// <returns>El número de bytes escritos</returns>
		public int EnviarBytesSinConvertirImpresor(byte[] Data)
		{
			if ( !ImpresionIniciada ) IniciaImpresion();
			int bytes_escritos=0;
			int result;
			if ( ImpresionIniciada )
				result=WritePrinter(PrinterHandle,ref Data[0],Data.Length,ref bytes_escritos);
			else
			{
				_ultimoError="No es posible iniciar la impresora "+_impresora;
				return -1;
			}
			if ( result == 0)
			{
				int error=GetLastError();
				TerminaImpresion();
				Microsoft.VisualBasic.Information.Err().Raise(error,null,null,null,null);
			}
			return bytes_escritos;
		}

		/// <summary>
		/// Imprime un logotipo si es que estamos en modo de impresión DRIVERLESS para ello necesitamos 
		/// almacenar en memoria no volatil en la impresora, el logotipo que deseemos utilizar.
		/// </summary>
		/// <param name="rx">Ancho del logo</param>
		public void ImprimeLogo(int rx)
		{
			try
			{
				// Latin-1 maps every character 0-255 to the same byte, so margins over 127 arrive intact.
				Encoding Texto = Encoding.GetEncoding(28591);
				// Centres a logo of width rx on a 510-unit line; for rx = 200, (510-200)/2 = 155.
				centroX=(int)Math.Round((510-rx)/2.0);
				// Quiero imprimir el logo de la empresa
				EnviarBytesImpresor(
					Texto.GetBytes(
						"\x1d"								// Caracter de control GS
						+"L"								// Posiciona origen del logo
						+Convert.ToChar(centroX)			// Posición calculada para centrar el logo
						+"\0"));
				// Imprimo el logotipo que está prealmacenado
				EnviarBytesImpresor(
					Texto.GetBytes(
						"\x1d"								// Caracter de control GS
						+"/0"));							// Carga logotipo numero 0
				// Volvemos a poner el punto de origen en el margen izquierdo
				EnviarBytesImpresor(
					Texto.GetBytes(
						"\x1d"								// Caracter de control GS
						+"L"								// Posiciona origen del logo
						+"\0"								// Regresa al origen del logo, ubicandolo al inicio del margen
						+"\0"));							// izquierdo
			}
			catch (Exception e)
			{
				// A raised write error is not thrown on: its text is left in UltimoError.
				_ultimoError=e.Message;
				return;
			}
		}
	}
}
