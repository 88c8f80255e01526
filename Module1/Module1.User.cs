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
        SetRegion(AllocRegion((RegionHandle*)p), region);
        SetString(AllocHandleString((StringHandle*)((byte*)p + 12)), identityPoolId);
        SetString(AllocHandleString((StringHandle*)((byte*)p + 16)), company);
        SetString(AllocHandleString((StringHandle*)((byte*)p + 20)), deviceId);
        AllocHandleString((StringHandle*)((byte*)p + 24));
        SetCognitoUser(AllocCognitoUser((CognitoUserHandle*)((byte*)p + 28)), user);
        *((byte*)p + 32) = (byte)(user != null ? 1 : 0);
        AllocServerType((ServerTypeHandle*)((byte*)p + 36));
        AllocServerObject((ServerObjectHandle*)((byte*)p + 40));
        AllocServerInfo((ServerInfoHandle*)((byte*)p + 52));
        AllocDynamoClient((DynamoClientHandle*)((byte*)p + 56));
        AllocTable((TableHandle*)((byte*)p + 60));
        AllocTable((TableHandle*)((byte*)p + 64));
        return p;
    }

    internal static unsafe RegionHandle* AllocRegion(RegionHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    internal static unsafe RegionHandle* SetRegion(RegionHandle* p, Amazon.RegionEndpoint t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new System.IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    internal static unsafe DynamoClientHandle* AllocDynamoClient(DynamoClientHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    internal static unsafe TableHandle* AllocTable(TableHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    /// <summary>
    /// Builds the batch writer over the mrapp table, with a client from this machine's settings
    /// (region, credentials and endpoint from the environment).
    /// </summary>
    internal static unsafe DynamoDbBatchWrite* ConstructDynamoDbBatchWrite(DynamoDbBatchWrite* p)
    {
        AllocBatchWrite((BatchWriteHandle*)p);
        Amazon.DynamoDBv2.DocumentModel.Table table = (Amazon.DynamoDBv2.DocumentModel.Table)Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(new Amazon.DynamoDBv2.AmazonDynamoDBClient(), "mrapp");
        SetBatchWrite((BatchWriteHandle*)p, (Amazon.DynamoDBv2.DocumentModel.DocumentBatchWrite)table.CreateBatchWrite());
        return p;
    }
}
