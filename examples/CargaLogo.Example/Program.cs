/*
 * Takes a printer name, a logo file, a width and a height. It lists the installed printers, loads
 * the logo, prints it centred, then prints two lines of text, writing each call's result.
 */
using System;
using System.Collections;
using CargaLogo.IIOO;

// Uploads a logo to a receipt printer, prints it centred and two lines of text.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.Error.WriteLine("uso: CargaLogo.Example.exe IMPRESORA LOGO ANCHO ALTO");
            return 2;
        }
        string impresora = args[0];
        // int.Parse throws on a width or height that is not a number.
        int ancho = int.Parse(args[2]), alto = int.Parse(args[3]);
        Console.WriteLine("Impresoras instaladas: " + string.Join(", ", new Impresor2().impresorasDisponibles));
        Console.WriteLine("CargaArchivoLogo: " + CargaLogo.CargaLogo.CargaArchivoLogo(impresora, ancho, alto, args[1]));
        // The offset is (510 − width rounded down to a multiple of 8) / 2. Width 203 rounds to
        // 200, giving 155. A null result prints as Ok.
        Console.WriteLine("ImprimeLogo: " + (CargaLogo.CargaLogo.ImprimeLogo((510 - ancho / 8 * 8) / 2, impresora, true) ?? "Ok"));
        var texto = new ArrayList { "Gracias por su compra\n", "Vuelva pronto\n" };
        Console.WriteLine("ImprimeArreglo: " + new Impresor2 { Impresora = impresora }.ImprimeArreglo(texto));
        return 0;
    }
}
