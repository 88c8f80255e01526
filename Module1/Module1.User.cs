using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Builds the user block in p (68 bytes from @new): allocates every handle slot the code reads
    /// and fills region, identity pool id, company, device id and the Cognito user. A null user
    /// means not signed in. The server component (type, object, info) is handed in later through
    /// SetServerType, SetServerObject and SetServerInfo.
    /// </summary>
    internal static unsafe MrUser* ConstructMrUser(MrUser* p, Amazon.RegionEndpoint region, string identityPoolId, string company, string deviceId, Amazon.Extensions.CognitoAuthentication.CognitoUser user)
    {
        SetRegion(AllocRegion(((ae*)p)), region);
        SetString(AllocHandleString(((af*)((byte*)p + 12))), identityPoolId);
        SetString(AllocHandleString(((af*)((byte*)p + 16))), company);
        SetString(AllocHandleString(((af*)((byte*)p + 20))), deviceId);
        AllocHandleString(((af*)((byte*)p + 24)));
        SetCognitoUser(AllocCognitoUser(((ad*)((byte*)p + 28))), user);
        *((byte*)p + 32) = (byte)(user != null ? 1 : 0);
        AllocServerType(((ac*)((byte*)p + 36)));
        AllocServerObject(((ab*)((byte*)p + 40)));
        AllocServerInfo(((y*)((byte*)p + 52)));
        AllocDynamoClient(((x*)((byte*)p + 56)));
        AllocTable(((w*)((byte*)p + 60)));
        AllocTable(((w*)((byte*)p + 64)));
        return p;
    }

    internal static unsafe ae* AllocRegion(ae* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    internal static unsafe ae* SetRegion(ae* p, Amazon.RegionEndpoint t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new System.IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    internal static unsafe x* AllocDynamoClient(x* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    internal static unsafe w* AllocTable(w* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    /// <summary>
    /// Builds the batch writer over the mrapp table, with a client from this machine's settings
    /// (region, credentials and endpoint from the environment).
    /// </summary>
    internal static unsafe DynamoDbBatchWrite* lo(DynamoDbBatchWrite* p)
    {
        AllocBatchWrite((bl*)p);
        Amazon.DynamoDBv2.DocumentModel.Table table = (Amazon.DynamoDBv2.DocumentModel.Table)Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(new Amazon.DynamoDBv2.AmazonDynamoDBClient(), "mrapp");
        SetBatchWrite((bl*)p, (Amazon.DynamoDBv2.DocumentModel.DocumentBatchWrite)table.CreateBatchWrite());
        return p;
    }
}
