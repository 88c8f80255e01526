internal partial class Module1
{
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
