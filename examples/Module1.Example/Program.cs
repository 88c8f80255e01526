/*
 * Plays Module1's caller. It builds a user block with a region taken from AWS_DEFAULT_REGION
 * (us-east-1 when unset), then prints the login state, two item writes, one read, a prefix query
 * and a file listing.
 */
using System;
using Amazon;
using Amazon.Extensions.CognitoAuthentication;

// Plays Module1's caller: a signed-in user's app items and files on DynamoDB and S3.
unsafe class Program
{
    static void Main(string[] args)
    {
        string company = args.Length > 0 ? args[0] : "acme";
        var region = RegionEndpoint.GetBySystemName(Environment.GetEnvironmentVariable("AWS_DEFAULT_REGION") ?? "us-east-1");
        // 68 bytes is MrUser's size. The signed-in flag is set because the user passed in is not
        // null.
        MrUser* user = Module1.ConstructMrUser((MrUser*)Module1.@new(68), region, "pool-1", company, "device-1", new CognitoUser("ana"));
        Console.WriteLine("IsLoginOk: " + Module1.GetInfo(user, "IsLoginOk", ""));
        Console.WriteLine("PutAppItem: " + Module1.PutAppItem(user, "{\"pk\":\"" + company + "\",\"sk\":\"venta#1\",\"total\":120}"));
        Console.WriteLine("PutAppItem: " + Module1.PutAppItem(user, "{\"pk\":\"" + company + "\",\"sk\":\"venta#2\",\"total\":75}"));
        Console.WriteLine("GetAppItem: " + Module1.GetAppItem(user, company, "venta#1"));
        Console.WriteLine("QueryAppItems: " + Module1.QueryAppItems(user, 5, company, "venta#", null));
        Console.WriteLine("ListFiles: " + Module1.ListFiles(user, ""));
    }
}
