/*
 * Checks the printer classes by using a temporary file as the printer and comparing the bytes it
 * receives. The tests cover logo upload with its size header and zero padding, logo printing with
 * optional centring margins, text and arrays in Latin-1, and raw byte jobs. They also check how
 * each class reports a printer it cannot open or a write that fails. OpenHandles uses Linux /proc
 * and libc readlink to confirm a job closes the device, /dev/full supplies a device whose writes
 * fail, and the last test needs a CUPS server to compare queue lists.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CargaLogo.IIOO;
using Xunit;

// The printer is the stand-in's device file: each test makes an empty one and reads back
// exactly the bytes the library sent to it.
public class PrinterTests
{
    /// <summary>
    /// What a logo print sends when no centring is asked for, as the second call in the centring
    /// test shows.
    /// </summary>
    static readonly byte[] Logo = { 0x1D, 0x2F, 0x30 };
    /// <summary>
    /// Margin command with 155 (0x9B) as low byte and 0 as high byte, then the logo, then the
    /// margin set back to 0,0.
    /// </summary>
    static readonly byte[] Centred = { 0x1D, 0x4C, 0x9B, 0, 0x1D, 0x2F, 0x30, 0x1D, 0x4C, 0, 0 };

    static string NewPrinter() => Path.GetTempFileName();

    /// <summary>
    /// Code page 28591 is ISO-8859-1, so each accented character such as ó is one byte, which is
    /// how the printer classes send it.
    /// </summary>
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

    [DllImport("libc")]
    static extern int readlink(string path, byte[] buffer, int size);

    // How many of this process's open files are the printer's device file: none once a job ends.
    static int OpenHandles(string printer) => Directory.GetFiles("/proc/self/fd").Count(fd =>
    {
        var target = new byte[4096];
        // readlink returns the target's length and adds no terminating zero, so only the first n
        // bytes are decoded; n is -1 on failure.
        int n = readlink(fd, target, target.Length);
        return n > 0 && Encoding.UTF8.GetString(target, 0, n) == printer;
    });

    static string LogoFile(int length)
    {
        var path = Path.GetTempFileName();
        // Byte i holds i modulo 256, so the content depends only on the length and a second file
        // of the same length compares equal, as the bitmap test relies on.
        File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)i).ToArray());
        return path;
    }

    [Fact]
    public void CargaArchivoLogo_SendsResetSizeAndBitmapPaddedToItsSize()
    {
        var printer = NewPrinter();
        Assert.Equal("Ok", CargaLogo.CargaLogo.CargaArchivoLogo(printer, 203, 100, LogoFile(300)));
        var sent = File.ReadAllBytes(printer);
        // The size bytes are 203 and 100 divided by 8 and truncated: 25 (0x19) and 12 (0x0C),
        // which is why the width in dots is 25 × 8 = 200.
        Assert.Equal(new byte[] { 0x1B, 0x40, 0x1D, 0x2A, 0x19, 0x0C }, sent.Take(6));
        // 12 rows of 8 dots times 200 dots, plus one: the file's 300 bytes then zeros.
        Assert.Equal(6 + 12 * 200 + 1, sent.Length);
        Assert.Equal(File.ReadAllBytes(LogoFile(300)), sent.Skip(6).Take(300));
        // Everything past the file's 300 bytes is zero padding.
        Assert.All(sent.Skip(306), b => Assert.Equal(0, b));
    }

    [Fact]
    public void CargaArchivoLogo_ReportsErrors()
    {
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // A printer path that cannot be opened gives this exact message instead of "Ok".
        Assert.Equal("No es posible iniciar la impresora " + missing, CargaLogo.CargaLogo.CargaArchivoLogo(missing, 200, 100, LogoFile(10)));
        var printer = NewPrinter();
        // A missing logo file is reported by naming its path.
        Assert.Contains(missing, CargaLogo.CargaLogo.CargaArchivoLogo(printer, 200, 100, missing));
        // 2048 dots are 256 units of 8: past a single byte.
        Assert.Contains("overflow", CargaLogo.CargaLogo.CargaArchivoLogo(printer, 2048, 8, LogoFile(10)).ToLower());
    }

    [Fact]
    public void ImpresorDeStrings_CargaLogo_SendsResetSizeAndFile()
    {
        var printer = NewPrinter();
        new ImpresorDeStrings { Impresora = printer }.CargaLogo(LogoFile(5), 203, 100);
        // Unlike CargaArchivoLogo, this sends the file's 5 bytes with no padding, and it takes
        // file, width, height in that order.
        Assert.Equal(new byte[] { 0x1B, 0x40, 0x1D, 0x2A, 0x19, 0x0C, 0, 1, 2, 3, 4 }, File.ReadAllBytes(printer));
    }

    [Fact]
    public void CargaLogo_ImprimeLogo_CentredOrNot()
    {
        var printer = NewPrinter();
        // Success is a null return; both calls append to the same printer file.
        Assert.Null(CargaLogo.CargaLogo.ImprimeLogo(155, printer, true));
        Assert.Null(CargaLogo.CargaLogo.ImprimeLogo(155, printer, false));
        Assert.Equal(Centred.Concat(Logo), File.ReadAllBytes(printer));
    }

    [Fact]
    public void CargaLogo_ImprimeLogo_Errors()
    {
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Assert.Equal("No es posible iniciar la impresora " + missing, CargaLogo.CargaLogo.ImprimeLogo(0, missing, true));
        // A margin of 256 does not fit its byte, and this surfaces as an exception rather than as
        // an error string.
        Assert.Throws<OverflowException>(() => CargaLogo.CargaLogo.ImprimeLogo(256, NewPrinter(), true));
    }

    [Fact]
    public void Impresor2_ImprimeLogo_CentresMarginsOver127()
    {
        var printer = NewPrinter();
        var impresor = new Impresor2 { Impresora = printer };
        // A width of 200 here yields the same margin bytes as 155 passed straight to
        // CargaLogo.ImprimeLogo.
        impresor.ImprimeLogo(200);
        impresor.TerminaImpresion();
        Assert.Equal(Centred, File.ReadAllBytes(printer));
    }

    [Fact]
    public void ImpresorDeStrings_ImprimeLogo_IntoOpenJob()
    {
        var printer = NewPrinter();
        var impresor = new ImpresorDeStrings { Impresora = printer };
        Assert.True(impresor.iniciaImpresion());
        impresor.ImprimeLogo(200);
        Assert.True(impresor.terminaImpresion());
        // ImpresorDeStrings gives margin 0,0 for the same width, and writes into the job already
        // open.
        Assert.Equal(new byte[] { 0x1D, 0x4C, 0, 0, 0x1D, 0x2F, 0x30, 0x1D, 0x4C, 0, 0 }, File.ReadAllBytes(printer));
    }

    [Fact]
    public void Impresor2_ImprimeArreglo_SkipsEmptyItems()
    {
        var printer = NewPrinter();
        // The empty item adds nothing, and the default arguments open and close a job around the
        // array.
        Assert.True(new Impresor2 { Impresora = printer }.ImprimeArreglo(new ArrayList { "uno\n", "", "dós\n" }));
        Assert.Equal("uno\ndós\n", Latin1.GetString(File.ReadAllBytes(printer)));
    }

    [Fact]
    public void Impresor2_ImprimeArreglo_RefusesWithoutJob()
    {
        var printer = NewPrinter();
        var impresor = new Impresor2 { Impresora = printer };
        // With both flags false and no job open, nothing is started, so the call fails, records
        // the error and writes nothing.
        Assert.False(impresor.ImprimeArreglo(new ArrayList { "uno" }, false, false));
        Assert.Equal("No es posible iniciar la impresora " + printer, impresor.UltimoError);
        Assert.Empty(File.ReadAllBytes(printer));
        // Started first, two calls make one job, closed by the second.
        Assert.True(impresor.IniciaImpresion());
        Assert.True(impresor.ImprimeArreglo(new ArrayList { "a" }, false, false));
        Assert.True(impresor.ImprimeArreglo(new ArrayList { "b" }, false, true));
        Assert.False(impresor.ImpresionIniciada);
        Assert.Equal("ab", File.ReadAllText(printer));
        // By default it starts a job only when none is open, and ends the one it printed into.
        Assert.True(impresor.IniciaImpresion());
        Assert.True(impresor.ImprimeArreglo(new ArrayList { "c" }));
        Assert.Equal(0, OpenHandles(printer));
    }

    [Fact]
    public void ImpresorDeStrings_Imprime_And_ImprimeArray()
    {
        var printer = NewPrinter();
        var impresor = new ImpresorDeStrings { Impresora = printer, Texto = "año\n", ArrayTexto = new ArrayList { "uno\n", "dós\n" } };
        var principal = Thread.CurrentPrincipal;
        Assert.True(impresor.Imprime());
        // Printing leaves the thread's principal as it found it.
        Assert.Same(principal, Thread.CurrentPrincipal);
        Assert.True(impresor.ImprimeArray());
        Assert.Equal("año\nuno\ndós\n", Latin1.GetString(File.ReadAllBytes(printer)));
        var missing = new ImpresorDeStrings { Impresora = printer + ".no", Texto = "x", ArrayTexto = new ArrayList { "x" } };
        // A printer that cannot be opened makes both methods return false rather than throw.
        Assert.False(missing.Imprime());
        Assert.False(missing.ImprimeArray());
        // A failed write still ends the job and closes the printer.
        var full = new ImpresorDeStrings { Impresora = "/dev/full", Texto = "x", ArrayTexto = new ArrayList { "x" } };
        Assert.False(full.Imprime());
        Assert.False(full.ImprimeArray());
        Assert.Equal(0, OpenHandles("/dev/full"));
    }

    [Fact]
    public void ImpresorDeStrings_enviaArreglo_IntoOpenJob()
    {
        var printer = NewPrinter();
        var impresor = new ImpresorDeStrings { Impresora = printer };
        // Without iniciaImpresion first, enviaArreglo refuses.
        Assert.False(impresor.enviaArreglo(new ArrayList { "a" }));
        Assert.True(impresor.iniciaImpresion());
        Assert.True(impresor.enviaArreglo(new ArrayList { "a", "b" }));
        Assert.True(impresor.enviaCadena("c"));
        Assert.True(impresor.terminaImpresion());
        Assert.Equal("abc", File.ReadAllText(printer));
    }

    [Fact]
    public void Impresor2_RawByteJob()
    {
        var printer = NewPrinter();
        var impresor = new Impresor2 { Impresora = printer };
        Assert.True(impresor.IniciaImpresion());
        // Each send returns the count of bytes written, and 0 and 0x80 pass through the
        // unconverted send unchanged.
        Assert.Equal(2, impresor.EnviarBytesImpresor(new byte[] { 1, 2 }));
        Assert.Equal(1, impresor.EnviarByteImpresor(new byte[] { 0xFF }));
        Assert.Equal(3, impresor.EnviarBytesSinConvertirImpresor(new byte[] { 0, 0x80, 3 }));
        impresor.TerminaImpresion();
        Assert.False(impresor.ImpresionIniciada);
        Assert.Equal(new byte[] { 1, 2, 0xFF, 0, 0x80, 3 }, File.ReadAllBytes(printer));
    }

    [Fact]
    public void Impresor2_CannotOpen_ReturnsMinusOne()
    {
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        var impresor = new Impresor2 { Impresora = missing };
        Assert.False(impresor.IniciaImpresion());
        // With no open printer a send gives -1, and UltimoError names the path.
        Assert.Equal(-1, impresor.EnviarBytesImpresor(new byte[] { 1 }));
        Assert.Equal("No es posible iniciar la impresora " + missing, impresor.UltimoError);
    }

    [Fact]
    public void Impresor2_FailedWrite_RaisesErrorNumberAndEndsJob()
    {
        var impresor = new Impresor2 { Impresora = "/dev/full" };
        // No job was started, so this send opens the device itself; the failed write throws,
        // leaves OS error 28 in the Visual Basic Err object, and the job is still ended.
        Assert.ThrowsAny<Exception>(() => impresor.EnviarBytesSinConvertirImpresor(new byte[] { 1 }));
        Assert.Equal(28, Microsoft.VisualBasic.Information.Err().Number); // ENOSPC
        Assert.False(impresor.ImpresionIniciada);
    }

    [Fact]
    public void ImpresorasDisponibles_ListsCupsQueues()
    {
        // lpstat -e prints one destination name per line, and the split drops the trailing empty
        // entry.
        var lpstat = Process.Start(new ProcessStartInfo("lpstat", "-e") { RedirectStandardOutput = true, UseShellExecute = false });
        var queues = lpstat.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        lpstat.WaitForExit();
        Assert.True(queues.Length >= 2, "a CUPS server with two queues is needed (see README)");
        // Both lists are sorted before comparing, since the order of neither is checked.
        Assert.Equal(queues.OrderBy(q => q), new Impresor2().impresorasDisponibles.OrderBy(q => q));
        Assert.Equal(queues.OrderBy(q => q), new ImpresorDeStrings().impresorasDisponibles.OrderBy(q => q));
    }
}
