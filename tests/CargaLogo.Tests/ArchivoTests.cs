/*
 * Drives Archivo against real temporary files: writing lines, strings and raw bytes and reading
 * them back whole, by line or by character count. It also covers the null or false answers Archivo
 * gives when a file is empty, missing, or opened only for reading.
 */
using System.IO;
using CargaLogo.IIOO;
using Xunit;

public class ArchivoTests
{
    [Fact]
    public void WritesTextAndBytes_ThenReadsThemBack()
    {
        var path = Path.GetTempFileName();
        var archivo = new Archivo(path, FileMode.Create, FileAccess.ReadWrite);
        Assert.True(archivo.Abierto);
        archivo.EscribirLinea("uno");
        archivo.EscribirDato("do");
        // The expected bytes below show a 10 after 0xFF from the true flag and nothing after 1, 2
        // from false.
        Assert.True(archivo.Escribir(new byte[] { (byte)'s', 0xFF }, true));
        Assert.True(archivo.Escribir(new byte[] { 1, 2 }, false));
        // EscribirLinea ends its text with a 10, while EscribirDato adds no separator before the
        // next write.
        Assert.Equal(new byte[] { (byte)'u', (byte)'n', (byte)'o', 10, (byte)'d', (byte)'o', (byte)'s', 0xFF, 10, 1, 2 }, archivo.LeeArchivoBinario());
        archivo.Dispose();

        File.WriteAllText(path, "uno\n\ndos\n");
        // The blank middle line is left out by LeeLineas.
        Assert.Equal(new[] { "uno", "dos" }, new Archivo(path, FileMode.Open, FileAccess.Read).LeeLineas().ToArray());
        var caracteres = new Archivo(path, FileMode.Open, FileAccess.Read);
        Assert.Equal("un", caracteres.LeeCaracteres(2));
        // Each read goes on where the one before it stopped.
        Assert.Equal("o\n", caracteres.LeeCaracteres(2));
        // After four characters the reader sits at the empty second line, so LeeLinea gives an
        // empty string, not null.
        Assert.Equal("", caracteres.LeeLinea());

        var emoji = new byte[] { 0xF0, 0x9F, 0x98, 0x80, 1 };
        var binary = Path.GetTempFileName();
        File.WriteAllBytes(binary, emoji);
        // A four-byte UTF-8 sequence comes back byte for byte, so the binary read does no text
        // decoding.
        Assert.Equal(emoji, new Archivo(binary, FileMode.Open, FileAccess.Read).LeeArchivoBinario());
    }

    [Fact]
    public void LinesInTurn_EmptyFileAndMissingFile()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "uno\ndos\ntres\n");
        var archivo = new Archivo(path, FileMode.Open, FileAccess.Read);
        Assert.Equal("uno", archivo.LeeLinea());
        Assert.Equal("dos", archivo.LeeLinea());
        Assert.Equal(new[] { "tres" }, archivo.LeeLineas().ToArray());
        Assert.Null(archivo.LeeLinea());

        // A fresh temp file is empty, and reading an empty file as binary gives null rather than
        // an empty array.
        Assert.Null(new Archivo(Path.GetTempFileName(), FileMode.Open, FileAccess.Read).LeeArchivoBinario());
        var missing = new Archivo(path + ".no", FileMode.Open, FileAccess.Read);
        Assert.False(missing.Abierto);
        Assert.Null(missing.LeeCaracteres(1));
        // A handle opened with FileAccess.Read refuses the write by returning false instead of
        // throwing.
        Assert.False(new Archivo(path, FileMode.Open, FileAccess.Read).Escribir("x", false));
    }
}
