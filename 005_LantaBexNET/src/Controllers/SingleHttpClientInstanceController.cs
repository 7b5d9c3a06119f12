using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace LantaBex.WEB.Controllers
{
    public class SingleHttpClientInstanceController : ApiController
    {
        // Make The HttpClient A Static Object As It Is Designed
        private static readonly HttpClient httpClient;

        static SingleHttpClientInstanceController()
        {
            // One client serves every request of this controller, built once before the type is
            // first used; its default headers and timeout are shared by all calls.
            httpClient = new HttpClient();
        }

        public async Task<Product> GetProductAsync(string id)
        {
            // Use This Server's Own Machine Name As The Host
            string host = Environment.MachineName;
            // GetStringAsync throws on a non-success status, so a Product is only made from a
            // successful body.
            var result = await httpClient.GetStringAsync(string.Format("http://{0}:8080/api/...", host));
            // The whole response body becomes Name; Description and Price keep their defaults,
            // null and 0.
            return new Product { Name = result };
        }
    }

    public class Product
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
    }
}
