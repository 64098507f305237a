using System.Linq;
using PelnoZa.RESTful;
using PelnoZa.VO;
using RestSharp;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// The REST builders: the path under the service that the ServiceHost setting names, the verb and
    /// the parameters of the requests.
    /// </summary>
    [Collection("ServiceHost")]
    public class RequestBuilderTests
    {
        [Fact]
        public void LoginPostsTheCredentialsAsFormFieldsUnderTheUserService()
        {
            RestRequest request = RESTUserAPI.LoginCheck("shop1", "pw 1&2");

            Assert.Equal(Method.POST, request.Method);
            Assert.Equal("http://127.0.0.1:9090/api/rest/user/login", new RestClient(RESTUserAPI.BASE).BuildUri(request).ToString());
            Assert.Equal(new[] { "userId=shop1", "password=pw 1&2" },
                request.Parameters.Where(p => p.Type == ParameterType.GetOrPost).Select(p => p.Name + "=" + p.Value));
        }

        [Fact]
        public void BankAccountUpdateNamesTheAgencyItIsGivenFor()
        {
            // UserManager.UpdateAgencyMemberBank fills userId and the account fields, not member.
            RestRequest request = RESTUserAPI.UpdateAgencyBacnkInfo(new AgencyMemberVO() { userId = "shop1", acnutNo = "123-45" });

            Assert.Equal("shop1", request.Parameters.Single(p => p.Name == "userId").Value);
        }
    }
}
