using System;
using System.IO;
using System.Collections;

namespace CargaLogo.IIOO
{
	/// <summary>
	/// Clase para acceder a nuestros archivos de disco
	/// </summary>
	public class Archivo
	{		
		private string nombreArchivo;
		private FileMode modo;
		private FileAccess acceso;
		private FileStream fs;
		private StreamWriter sWriter;
		private StreamReader sReader;
		private BinaryReader bReader;

		/// <summary>
		/// Clase para acceder a nuestros archivos de disco
		/// </summary>
		/// <param name="nombreArchivo">Nombre del archivo con el que queremos trabajar</param>
		/// <param name="modo">Modo deseado de acceso presedido por File</param>
		/// <param name="acceso">Acceso presedido por FileAccess</param>
		public Archivo(string nombreArchivo, FileMode modo, FileAccess acceso)
		{
			this.nombreArchivo=nombreArchivo;
			this.modo=modo;
			this.acceso=acceso;
			try
			{
				// A failed open leaves fs null; Abierto reports that, while the write and
				// line-read methods and Tamaño dereference fs without checking.
				fs=new FileStream(this.nombreArchivo, modo, acceso);
			}
			catch
			{
				fs=null;	
			}
		}

		/// <summary>
		/// Obtiene o asigna el nombre del archivo.
		/// </summary>
		public string ArchivoStr
		{
			get{return this.nombreArchivo;}
			set{this.nombreArchivo=value;}
		}

		/// <summary>
		/// Lee o asigna el modo de lectura para el archivo que las operaciones abrir, cerrar, leer, escribir utilizará..
		/// </summary>
		public FileMode ModoLectura
		{
			get{return this.modo;}
			set{this.modo=value;}
		}

		/// <summary>
		/// Lee o asigna el acceso como se utilizar el archivo por las operaciones pedidas a
		/// estas clases..
		/// </summary>
		public FileAccess ModoAcceso
		{
			get{return this.acceso;}
			set{this.acceso=value;}
		}

		/// <summary>
		/// Nos informar si el archivo está o no abierto para leer la información de él.
		/// </summary>
		public bool Abierto
		{
			get	
			{
				if ( fs==null )																// Si el objeto es nulo es que no hemos podido abrir el archivo
					return false;															// y por lo tanto no hemos podido obtener un FileStream 
				else
					return true;
			}
		}

		/// <summary>
		/// Nos informar el tamaño del archivo deseado.
		/// En caso de no lograrse leer, entonces se le indica al usuario mediante una exepción
		/// propia de las clases de .net por estar recuperando informacíon no disponible.
		/// </summary>
		public long Tamaño
		{
			get{return fs.Length;}
		}

		/// <summary>
		/// Libera los recursos empleados por esta clase cerrando el archivo.
		/// </summary>
		public void Dispose()
		{
			// Closing fs also ends any reader or writer made over it; fs stays non-null, so
			// Abierto still returns true afterwards.
			if ( fs!=null ) fs.Close();
		}

		/// <summary>
		/// Escribe un texto en el archivo agregando un salto de línea.
		/// </summary>
		/// <param name="texto">Texto a escribir</param>
		public void EscribirLinea(string texto)
		{
			Escribir(texto,true);
		}

		/// <summary>
		/// Escribe un texto en el archivo sin agregar salto de línea.
		/// </summary>
		/// <param name="texto">Texto a escribir</param>
		public void EscribirDato(string texto)
		{
			Escribir(texto,false);
		}

		/// <summary>
		/// Permite escribir una cierta cantidad de caracteres en el archivo deseado.
		/// </summary>
		/// <param name="texto">Texto a escribir</param>
		/// <param name="agregarRetorno">¿Quieres que agregue salto de línea?</param>
		/// <returns>Devuelve verdadero en caso de poder escribir lo dicho</returns>
		public bool Escribir(string texto, bool agregarRetorno)
		{
			try
			{
				if ( fs.CanWrite )
				{
					// A new writer is made on every call over the same stream; flushing below is
					// what pushes the text out, since the writer is never closed.
					this.sWriter=new StreamWriter(fs);
					if ( agregarRetorno )
						this.sWriter.WriteLine(texto);
					else
					{
						this.sWriter.Write(texto);
					}
					this.sWriter.Flush();													// Vaciamos el bufer de salida
					return true;
				}
				else
				{return false;}
			}
			catch (Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// Permite escribir una cierta cantidad de caracteres en el archivo deseado.
		/// </summary>
		/// <param name="texto">Texto a escribir</param>
		/// <param name="agregarRetorno">¿Quieres que agregue salto de línea?</param>
		/// <returns>Devuelve verdadero en caso de poder escribir lo dicho</returns>
		public bool Escribir(byte[] texto, bool agregarRetorno)
		{
			try
			{
				if ( fs.CanWrite )
				{
					this.sWriter=new StreamWriter(fs);
					fs.Write(texto,0,texto.Length);											// Los bytes van tal cual al archivo
					if ( agregarRetorno )
						this.sWriter.WriteLine();
					this.sWriter.Flush();													// Vaciamos el bufer de salida
					return true;
				}
				else
				{return false;}
			}
			catch (Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// Permite leer una cierta cantidad de caracteres del archivo deseado.
		/// </summary>
		/// <param name="cuantos">Cantidad de caracteres a leer del archivo</param>
		/// <returns>Devuelve el texto indicado dentro de un sting</returns>
		public string LeeCaracteres(int cuantos)
		{
			char[] leido=new char[cuantos];													// Necesitamos un substring para almacenar lo leido del archivo
			try
			{
				if ( fs!=null )																// ¿El archivo está abierto?
				{
					if ( fs.CanRead )														// Archivo abierto y posible leerlo
					{
						// One reader serves every call, and LeeLinea, so the text it has buffered
						// ahead is what the next read gives back.
						if ( this.sReader==null ) this.sReader=new StreamReader(fs);		// Asignamos el stream de mnaejo de datos
						int n=sReader.Read(leido,0,cuantos);								// leemos cuantos caracteres se marcó
						return new string(leido,0,n);										// retornamos lo leido estructurado en un simple string
					}
					else																	// si llegamos a este punto, por alguna razón no se pudo hacer
					{return null;}															// la operació, y por lo tanto nos retorna un nulo
				}
				else
				{return null;}
			}
			catch (Exception e)
			{
				return null;																// retornar el objeto nulo
			}
		}

		/// <summary>
		/// Permite leer una cierta cantidad de caracteres del archivo deseado.
		/// </summary>
		/// <returns>Devuelve el archivo hasta fin</returns>
		public byte[] LeeArchivoBinario()
		{
			byte[] returnValue = null;
			int lonx;
			try
			{
				if ( fs!=null )																// ¿El archivo está abierto?
				{
					if ( fs.CanRead )														// Archivo abierto y posible leerlo
					{
						fs.Seek(0, System.IO.SeekOrigin.Begin);								// Nos posicionamos al inicio del archivo
						// The cast assumes the file is under 2 GB; larger lengths overflow int.
						lonx= (int)fs.Length;												// Obtenemos el tamaño total del archivo
						bReader = new BinaryReader(fs);										// Lector de archivos en modo binario
						// An empty file returns null rather than an empty array.
						if ( lonx > 0 )														// Si no estamos en fin de archivo...
							returnValue = bReader.ReadBytes(lonx);							// ...leemos informacón hasta llegar a fin
						// Closing the BinaryReader closes fs too, so later reads on this object
						// fail and return null.
						bReader.Close();													// Cerramos el lector y el archivo
						return returnValue;													// Devolvemos la carga de bytes del archivo
					}
					else																	// si llegamos a este punto, por alguna razón no se pudo hacer
					{return null;}															// la operació, y por lo tanto nos retorna
				}																			// un nulo
				else
				{return null;}
			}
			catch (Exception e)
			{
				return null;																// retornar el objeto nulo
			}
		}

		/// <summary>
		/// Permite leer una linea de texto desde el archivo deseado.
		/// </summary>
		/// <returns>Devuelve la cadena de texto leida</returns>
		public string LeeLinea()
		{
			try
			{
				if ( fs.CanRead )														// Archivo abierto y posible leerlo
				{
					// The reader stays open for the next line, shared with LeeCaracteres; Dispose
					// closes the file.
					if ( this.sReader==null ) this.sReader=new StreamReader(fs);		// Asignamos el objeto lector en la propiedad del mismo nombre
					string linea=this.sReader.ReadLine();								// Leemos la línea
					return linea;														// retornamos lo leido estructurado en un simple string
				}
				else																	// si llegamos a este punto, por alguna razón no se pudo hacer
				{return null;}															// la operació, y por lo tanto nos retorna un nulo
			}
			catch (Exception e)
			{
				return null;															// retornar el objeto nulo
			}
		}

		/// <summary>
		/// Abre el archivo y lee lo que está escrito dentro de él
		/// </summary>
		/// <returns>Devuelve las líneas no vacías del archivo en un ArrayList</returns>
		public ArrayList LeeLineas()
		{
			StreamReader miLectorLinea=null;											// Variable para acceso stream
			ArrayList returnValue = new ArrayList();									// Valor de retorno
			try
			{
				if ( fs.CanRead )														// Archivo abierto y posible leerlo
				{
					// Goes on from the reader LeeLinea and LeeCaracteres use, if they read already.
					miLectorLinea = this.sReader!=null ? this.sReader : new StreamReader(fs);	// Stream
					string linea;														// Almacena una linea del archivo
					// The loop runs once more after the last line, when ReadLine returns null and
					// it is not added.
					do																	// Leemos una línea hasta que encontremos el fin del archivo
					{
						linea = miLectorLinea.ReadLine();
						// Empty lines are dropped, so indexes in the result do not match line
						// numbers in the file.
						if ( !string.IsNullOrEmpty(linea) ) returnValue.Add(linea);
					} while ( linea!=null );
				}
			}
			catch (Exception e)
			{
				// Any read failure discards lines already read and returns null instead of a
				// partial list.
				returnValue=null; // No ha sido posible leer ninguna línea
			}
			finally
			{
				// Closing the reader also closes fs, so the object cannot be read again.
				if ( miLectorLinea!=null ) miLectorLinea.Close();						// Liberamos todo lo que habíamos pedido
			}
			return returnValue;
		}
	}
}
