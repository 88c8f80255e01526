using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The signed-in user's block, in native memory: each field is a 4-byte slot holding a GC handle,
/// or a flag. Region 0, identity pool id 12, company/user folder 16, device id 20, last error 24,
/// Cognito user 28, signed-in flag 32, server type 36, server object 40, server info 52, DynamoDB
/// client 56, tables 60 and 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 68)]
internal struct MrUser { }

/// <summary>Handle slot of the Cognito user.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CognitoUserHandle { }

/// <summary>Handle slot of the region.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct RegionHandle { }

/// <summary>Handle slot of a string.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StringHandle { }

/// <summary>Handle slot of a DynamoDB table.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct TableHandle { }

/// <summary>Handle slot of the DynamoDB client.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct DynamoClientHandle { }

/// <summary>Handle slot of the server info.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ServerInfoHandle { }

/// <summary>Handle slot of a response.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ResponseHandle { }

/// <summary>Handle slot of the Lambda client.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct LambdaClientHandle { }

/// <summary>Handle slot of the server object.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ServerObjectHandle { }

/// <summary>Handle slot of the server type.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ServerTypeHandle { }

/// <summary>Handle slot of a stream writer.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct StreamWriterHandle { }

/// <summary>Handle slot of a DynamoDB batch write.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct BatchWriteHandle { }

/// <summary>A batch write: one handle slot.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct DynamoDbBatchWrite { }

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct PCIdentifier { }

/// <summary>The verbose log of a transfer: a string stream whose ios part is at offset 80.</summary>
[StructLayout(LayoutKind.Sequential, Size = 160)]
internal struct CurlVerbose { }

/// <summary>The licence server's answer. Its fields are in no file, so nothing fills it.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct MrLicResponse { }

internal class ServerData3
{
    public string Name;
    public string Url;
    public string Rmsas;
    public string Rmsal;
}

internal class ServerInfoResponse3
{
    public ServerData3 ServerInfo;
    public List<ServerData3> Servers;
}

/// <summary>One file of a listing, serialized as JSON with these field names.</summary>
internal class Entrada
{
    public string name;
    public string modified;
    public string size;
    public string etag;
}
