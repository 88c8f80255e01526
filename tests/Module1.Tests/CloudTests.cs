using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Extensions.CognitoAuthentication;
using Amazon.S3;
using Amazon.S3.Model;
using Newtonsoft.Json.Linq;
using Xunit;

// Module1's jobs run through its own methods against the AWS stand-in on this machine
// (AWS_ENDPOINT_URL, see README). The cloud's part, the tables and the bucket, is made here.
public unsafe class CloudTests
{
    /// <summary>
    /// Falls back to us-east-1 when AWS_DEFAULT_REGION is unset.
    /// </summary>
    static readonly RegionEndpoint Region = RegionEndpoint.GetBySystemName(Environment.GetEnvironmentVariable("AWS_DEFAULT_REGION") ?? "us-east-1");
    static readonly object Setup = new object();
    static bool ready;

    /// <summary>
    /// Eight hex characters of a fresh GUID keep each test's partition apart.
    /// </summary>
    readonly string company = "acme" + Guid.NewGuid().ToString("N").Substring(0, 8);
    /// <summary>
    /// User hands this object to the record, so StartServer's effect can be read back from it.
    /// </summary>
    readonly ServerStandIn server = new ServerStandIn();

    public CloudTests()
    {
        lock (Setup)
        {
            if (ready) return;
            var dynamo = new AmazonDynamoDBClient();
            // A null table list is treated as empty so that Except still works.
            var existing = dynamo.ListTables(new ListTablesRequest()).TableNames ?? new List<string>();
            // Both tables use string keys pk (hash) and sk (range), matching the JSON that Item
            // builds.
            foreach (var name in new[] { "mrapp", "mrcat" }.Except(existing))
                dynamo.CreateTable(new CreateTableRequest
                {
                    TableName = name,
                    BillingMode = BillingMode.PAY_PER_REQUEST,
                    KeySchema = new List<KeySchemaElement> { new KeySchemaElement("pk", KeyType.HASH), new KeySchemaElement("sk", KeyType.RANGE) },
                    AttributeDefinitions = new List<AttributeDefinition> { new AttributeDefinition("pk", ScalarAttributeType.S), new AttributeDefinition("sk", ScalarAttributeType.S) },
                });
            // The bucket is created with no existence check; this runs only once because ready is
            // set right after.
            new AmazonS3Client().PutBucket("mrapp");
            ready = true;
        }
    }

    MrUser* User(bool signedIn = true, ServerData3 info = null, params ServerData3[] servers)
    {
        // 68 bytes are allocated and the record is constructed in place; a signed-out user gets a
        // null CognitoUser.
        var user = Module1.ConstructMrUser((MrUser*)Module1.@new(68), Region, "pool-1", company, "device-7", signedIn ? new CognitoUser("ana") : null);
        // Offsets 36, 40 and 52 are where the record keeps its server type, server object and
        // server info handles.
        Module1.SetServerType((ServerTypeHandle*)((byte*)user + 36), typeof(ServerStandIn));
        Module1.SetServerObject((ServerObjectHandle*)((byte*)user + 40), server);
        // Without an info argument the server URL is empty, which StartServer treats as not
        // configured.
        Module1.SetServerInfo((ServerInfoHandle*)((byte*)user + 52), new ServerInfoResponse3 { ServerInfo = info ?? new ServerData3 { Url = "" }, Servers = servers.ToList() });
        return user;
    }

    /// <summary>
    /// extra must begin with a comma, as in ",\"n\":1", because it is pasted straight after the sk
    /// value.
    /// </summary>
    string Item(string sk, string extra = "") => "{\"pk\":\"" + company + "\",\"sk\":\"" + sk + "\"" + extra + "}";

    [Fact]
    public void GetInfo_AnswersEachKey()
    {
        var user = User(true, new ServerData3 { Url = "https://pc.local/" }, new ServerData3 { Name = "uno", Url = "https://uno/" });
        Assert.Equal(company, Module1.GetInfo(user, "Empresa", "x"));
        Assert.StartsWith("master_", Module1.GetInfo(user, "Version", "x"));
        Assert.Equal("device-7", Module1.GetInfo(user, "DispId", "x"));
        Assert.Equal("https://pc.local/", Module1.GetInfo(user, "ServerUrl", "x"));
        Assert.Equal("[{\"nombre\":\"uno\",\"url\":\"https://uno/\"}]", Module1.GetInfo(user, "ServerList", "x"));
        Assert.Equal("Ok", Module1.GetInfo(user, "IsLoginOk", "x"));
        Assert.Equal("Error", Module1.GetInfo(User(false), "IsLoginOk", "x"));
        // With no error recorded, LastError gives null rather than the default.
        Assert.Null(Module1.GetInfo(user, "LastError", "x"));
        // An unknown key returns the caller's default unchanged.
        Assert.Equal("x", Module1.GetInfo(user, "Otra", "x"));
    }

    [Fact]
    public void AppItems_PutNeverOverwrites_UpdateGetDelete()
    {
        var user = User();
        Assert.Equal("Ok", Module1.PutAppItem(user, Item("a", ",\"n\":1")));
        // A second put with the same pk and sk is refused, and the stored n stays 1.
        Assert.Equal("El elemento ya existe y no puede ser sobrescrito.", Module1.PutAppItem(user, Item("a", ",\"n\":2")));
        Assert.Equal(1, (int)JObject.Parse(Module1.GetAppItem(user, company, "a"))["n"]);
        // The update adds t and replaces n on the existing item.
        Assert.Equal("Ok", Module1.UpdateAppItem(user, Item("a", ",\"n\":3,\"t\":\"hola\"")));
        var item = JObject.Parse(Module1.GetAppItem(user, company, "a"));
        Assert.Equal(3, (int)item["n"]);
        Assert.Equal("hola", (string)item["t"]);
        Assert.Equal("Ok", Module1.DeleteAppItem(user, company, "a"));
        // After the delete the get still returns a string, but one with no pk in it.
        Assert.DoesNotContain("\"pk\"", Module1.GetAppItem(user, company, "a"));
    }

    [Fact]
    public void QueryAppItems_OperatorBetweenAndEmpty()
    {
        var user = User();
        foreach (var sk in new[] { "doc#1", "doc#2", "doc#3", "img#1" }) Assert.Equal("Ok", Module1.PutAppItem(user, Item(sk)));
        var docs = JArray.Parse(Module1.QueryAppItems(user, (int)QueryOperator.BeginsWith, company, "doc#", null));
        Assert.Equal(new[] { "doc#1", "doc#2", "doc#3" }, docs.Select(d => (string)d["sk"]));
        // Operator 6 is passed as a raw number; the result shows an inclusive range on sk in
        // string order, from doc#2 through img#1.
        var between = JArray.Parse(Module1.QueryAppItems(user, 6, company, "doc#2", "img#1"));
        Assert.Equal(new[] { "doc#2", "doc#3", "img#1" }, between.Select(d => (string)d["sk"]));
        var nl = Environment.NewLine;
        // No matches still give brackets with line breaks, unlike the compact [] of ListFiles.
        Assert.Equal("[" + nl + "]" + nl, Module1.QueryAppItems(user, (int)QueryOperator.BeginsWith, company, "zzz", null));
    }

    [Fact]
    public void UpdateCatalogItem_WritesTheCatalogTable()
    {
        Assert.Equal("Ok", Module1.UpdateCatalogItem(User(), Item("cat#1", ",\"precio\":10")));
        // Reads the mrcat table directly, bypassing Module1, to show which table the update wrote;
        // the number comes back as DynamoDB's N string.
        var stored = new AmazonDynamoDBClient().GetItem("mrcat", new Dictionary<string, AttributeValue> { { "pk", new AttributeValue(company) }, { "sk", new AttributeValue("cat#1") } });
        Assert.Equal("10", stored.Item["precio"].N);
    }

    [Fact]
    public void BatchWrite_PutsEveryDocument()
    {
        var user = User();
        // The batch is known by an int handle, which is non-zero once created.
        int batch = Module1.DynamoDb_BatchWrite_Create();
        Assert.NotEqual(0, batch);
        foreach (var sk in new[] { "b#1", "b#2", "b#3" })
        {
            // Each document crosses over as a zero-terminated ANSI string in unmanaged memory,
            // released after the call returns.
            IntPtr json = Marshal.StringToHGlobalAnsi(Item(sk));
            Module1.DynamoDb_BatchWrite_AddDocument(batch, (sbyte*)json);
            Marshal.FreeHGlobal(json);
        }
        // The same int handle is cast to the batch pointer for execution.
        Assert.Equal("Ok", Module1.ExecuteBatchWrite((DynamoDbBatchWrite*)batch));
        Module1.DynamoDb_BatchWrite_Free(batch);
        // Freeing handle 0 goes through without error.
        Module1.DynamoDb_BatchWrite_Free(0);
        Assert.Equal(3, JArray.Parse(Module1.QueryAppItems(user, (int)QueryOperator.BeginsWith, company, "b#", null)).Count);
    }

    [Fact]
    public void ListFiles_NamesUnderTheUsersFolder()
    {
        var user = User();
        // With no objects yet the answer is a compact empty array.
        Assert.Equal("[]", Module1.ListFiles(user, "docs/"));
        var s3 = new AmazonS3Client();
        s3.PutObject(new PutObjectRequest { BucketName = "mrapp", Key = company + "/docs/a.txt", ContentBody = "uno" });
        s3.PutObject(new PutObjectRequest { BucketName = "mrapp", Key = company + "/docs/b.txt", ContentBody = "dos!" });
        s3.PutObject(new PutObjectRequest { BucketName = "mrapp", Key = company + "/otros/c.txt", ContentBody = "x" });
        // Names are relative to the company folder, and the docs/ prefix leaves out c.txt under
        // otros/.
        var files = JArray.Parse(Module1.ListFiles(user, "docs/"));
        Assert.Equal(new[] { "docs/a.txt", "docs/b.txt" }, files.Select(f => (string)f["name"]));
        // Sizes come back as strings; "dos!" is 4 bytes.
        Assert.Equal("4", (string)files[1]["size"]);
        Assert.False(string.IsNullOrEmpty((string)files[0]["etag"]));
        Assert.Equal("El usuario no esta autentificado", Module1.ListFiles(User(false), "docs/"));
    }

    [Fact]
    public void ServerListAndUrl()
    {
        var user = User(true, new ServerData3 { Url = "https://pc.local/" }, new ServerData3 { Name = "uno", Url = "https://uno/" }, null, new ServerData3());
        // The null entry is skipped, and an entry with neither name nor URL is listed as Unnamed
        // with NoUrl.
        Assert.Equal("[{\"nombre\":\"uno\",\"url\":\"https://uno/\"},{\"nombre\":\"Unnamed\",\"url\":\"NoUrl\"}]", Module1.GetServerList(user));
        Assert.Equal("https://pc.local/", Module1.GetServerUrl(user));
        // A signed-out user whose server URL is empty gets an empty string.
        Assert.Equal("", Module1.GetServerUrl(User(false)));
    }

    [Fact]
    public void GetSasToken_ForKnownServerOnly()
    {
        var user = User(true, null, new ServerData3 { Name = "uno", Url = "https://uno/", Rmsas = "c2VjcmV0" });
        var token = Module1.GetSasToken(user, "uno", "api/x");
        // The resource is the server URL plus the path, percent-encoded, followed by the signature
        // and the key name rmsas.
        Assert.StartsWith("SharedAccessSignature sr=https%3A%2F%2Funo%2Fapi%2Fx&sig=", token);
        Assert.EndsWith("&skn=rmsas", token);
        // A server name not in the list gives an empty token.
        Assert.Equal("", Module1.GetSasToken(user, "dos", "api/x"));
    }

    [Fact]
    public void Routes_AreKeptAndReported()
    {
        var user = User();
        Assert.Equal("Ok", Module1.AddRoute(user, "GET", "/ventas", "Ventas", "Lista", "{}"));
        // Index 0 reads back the single route just added, with its path and function name.
        var route = JArray.Parse(Module1.GetRoutesInfo(user, 0)).Single();
        Assert.Equal("/ventas", (string)route["path"]);
        Assert.Equal("Lista", (string)route["function"]);
    }

    [Fact]
    public void StartServer_NeedsSignInAndServerUrl()
    {
        var signedOut = User(false);
        // Sign-in is checked first: a signed-out user fails with its own LastError before the URL
        // is looked at.
        Assert.False(Module1.StartServer(signedOut, "/"));
        Assert.Equal("No esta autentificado", Module1.GetInfo(signedOut, "LastError", ""));
        var noUrl = User();
        Assert.False(Module1.StartServer(noUrl, "/"));
        Assert.Equal("Este equipo no esta configurado para ser un servidor", Module1.GetInfo(noUrl, "LastError", ""));
        Assert.True(Module1.StartServer(User(true, new ServerData3 { Url = "https://pc.local/", Rmsal = "k" }), "/inicio"));
        Assert.Equal("https://pc.local/", server.StartedUrl);
    }

    [Fact]
    public void WriteCallback_AppendsChunksIntoOneString()
    {
        // 24 bytes hold a string object, whose length the test reads as an int at offset 16.
        byte* block = stackalloc byte[24];
        Module1.ResetString((std.basic_string*)block);
        var first = Encoding.ASCII.GetBytes("{\"a\":");
        var second = Encoding.ASCII.GetBytes(new string('1', 30) + "}");
        // With a size of 1, the callback returns the chunk's byte count.
        fixed (byte* b = first) Assert.Equal((uint)first.Length, Module1.WriteCallback(b, 1, (uint)first.Length, block));
        fixed (byte* b = second) Assert.Equal((uint)second.Length, Module1.WriteCallback(b, 1, (uint)second.Length, block));
        // The 5 and 31 byte chunks read back as one 36-character string.
        Assert.Equal("{\"a\":" + new string('1', 30) + "}", new string(Module1.GetStringData((std._String_val*)block), 0, *(int*)(block + 16), Encoding.ASCII));
        // Releases whatever storage the appends took.
        Module1.DeallocateString((std.basic_string*)block);
    }
}
