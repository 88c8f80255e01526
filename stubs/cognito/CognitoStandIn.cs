// Sign-in stand-in for Amazon Cognito (Amazon.Extensions.CognitoAuthentication and
// AWSSDK.CognitoIdentity), which no registry here serves. Plain: it signs nobody in and asks no
// identity pool. A CognitoUser is only a user name, and its credentials are the keys of this
// machine's environment (AWS_ACCESS_KEY_ID, AWS_SECRET_ACCESS_KEY), which the local AWS stand-in
// accepts.
using System;
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
        }

        public string IdentityPoolId { get; }

        public override ImmutableCredentials GetCredentials()
        {
            return new ImmutableCredentials(Environment.GetEnvironmentVariable("AWS_ACCESS_KEY_ID"),
                Environment.GetEnvironmentVariable("AWS_SECRET_ACCESS_KEY"), null);
        }
    }
}

namespace Amazon.Extensions.CognitoAuthentication
{
    public class CognitoUser
    {
        public CognitoUser(string userID)
        {
            UserID = userID;
        }

        public string UserID { get; }

        public CognitoIdentity.CognitoAWSCredentials GetCognitoAWSCredentials(string identityPoolID, RegionEndpoint identityPoolRegion)
        {
            return new CognitoIdentity.CognitoAWSCredentials(identityPoolID, identityPoolRegion);
        }
    }
}
