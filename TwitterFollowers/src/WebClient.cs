/*
 * Handles every call to the backend. Each public method builds an endpoint path from the platform
 * value, device id and package name, then hands it to Get or Post. Those two join the path to the
 * base address, send JSON and deserialize the reply. Any non-success status becomes an
 * HttpRequestException whose inner exception carries the response body. The constructor must run
 * first, because it sets the accept header, the platform value and the device info service that
 * the methods read.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Requests;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Services;
using Xamarin.Forms;

namespace TwitterFollowers
{
	public class WebClient
	{
        readonly string SERVICE_URL = Environment.GetEnvironmentVariable("SERVICE_URL") ?? "https://api-backend.example/";

		HttpClient webClient;
        OS OS;
        IDeviceInfoService deviceInfo;

		public WebClient()
		{
			webClient = new HttpClient();
			webClient.DefaultRequestHeaders.Add("accept", "application/json");
            // Device.OnPlatform picks one of the three OS values according to the running
            // platform, and that value is formatted into several endpoint paths.
            OS = Device.OnPlatform<OS>(OS.iOS, OS.Android, OS.WP);
            deviceInfo = DependencyService.Get<IDeviceInfoService>();
		}

		async Task<TResponse> Get<TResponse>(string endpoint) 
            where TResponse : class
		{
            // Slashes are trimmed on both sides of the join so exactly one separates them; for
            // example, base "x/" and endpoint "/a/b/" give "x/a/b".
            var url = string.Format("{0}/{1}", SERVICE_URL.TrimEnd('/'), endpoint.TrimStart('/').TrimEnd('/'));
			var result = await webClient.GetAsync(url);
			// The body is read before the status check so it can travel as the inner exception's
			// message when the request fails.
			string resultJson = await result.Content.ReadAsStringAsync();
			if (!result.IsSuccessStatusCode)
			{
				throw new HttpRequestException(
										string.Format("Http Client Error: {0}",
										result.StatusCode),
										new Exception(resultJson));
			}
			var resultObj = JsonConvert.DeserializeObject<TResponse>(resultJson);
			return resultObj;
		}

        async Task<TResponse> Post<TRequest, TResponse>(string endpoint, TRequest requestModel) 
            where TResponse : class
		{
			// Unlike Get, Post gives the path a trailing slash, so "purchases/orders/new" becomes
			// the base plus "/purchases/orders/new/".
			var url = string.Format("{0}/{1}/", SERVICE_URL.TrimEnd('/'), endpoint.TrimStart('/').TrimEnd('/'));
            var content = JsonConvert.SerializeObject(requestModel);
			var stringContent = new StringContent(content, Encoding.UTF8, "application/json");
            var result = await webClient.PostAsync(url, stringContent);
            string resultJson = await result.Content.ReadAsStringAsync();
            if (!result.IsSuccessStatusCode)
            {
                throw new HttpRequestException(
                                        string.Format("Http Client Error: {0}",
                                        result.StatusCode),
                                        new Exception(resultJson));
            }
            // When the response type is string, JSON parsing is skipped and the raw body is
            // returned; ValidatePurchase gets its result this way.
            var resultObj = typeof(TResponse) == typeof(string) ? resultJson as TResponse : JsonConvert.DeserializeObject<TResponse>(resultJson);
            return resultObj;
		}

		public Task<HelloResponse> Hello()
        {
            return Get<HelloResponse>(string.Format("hello/{0}/{1}/?clientVer={2}&packageName={3}", OS, deviceInfo.DeviceId, 1, deviceInfo.PackageName));
		}

		public Task<InfoResponse> GetInfo(Provider provider, string usernameOrId)
        {
			return Get<InfoResponse>(string.Format("info/{0}/?usernameOrId={1}", provider, Uri.EscapeDataString(usernameOrId)));
		}

        public Task<ProductsListResponse> GetProducts()
		{
            return Get<ProductsListResponse>(string.Format("purchases/products/{0}/?packageName={1}", OS, deviceInfo.PackageName));
		}

		public Task<ProductsListResponse> GetProducts(Provider provider)
		{
            return Get<ProductsListResponse>(string.Format("purchases/products/{0}/{1}/?packageName={2}", OS, provider, deviceInfo.PackageName));
		}

        public Task<string> ValidatePurchase(PurchaseRequest purchaseRequest)
		{
			// The caller's request object is changed in place, so any device id, package name or
			// OS it already held is overwritten before sending.
			purchaseRequest.DeviceId = deviceInfo.DeviceId;
			purchaseRequest.PackageName = deviceInfo.PackageName;
            purchaseRequest.OS = OS;
            return Post<PurchaseRequest, string>(string.Format("purchases/orders/new"), purchaseRequest);
        }

		public Task<OrdersStatusListResponse> GetOrdersStatus()
		{
			var deviceId = deviceInfo.DeviceId;
			return Get<OrdersStatusListResponse>(string.Format("purchases/orders/status/{0}", deviceId));
		}

        public HelloResponse HelloSync()
        {
            // Builds the same path as Hello, but blocks on .Result instead of awaiting, so the
            // reply comes back synchronously.
            var helloRequest = string.Format("hello/{0}/{1}/?clientVer={2}&packageName={3}", OS, deviceInfo.DeviceId, 1, deviceInfo.PackageName);
			var uri = string.Format("{0}/{1}", SERVICE_URL.TrimEnd('/'), helloRequest.TrimStart('/').TrimEnd('/'));


            var result = webClient.GetAsync(uri).Result;
            var contentStr = result.Content.ReadAsStringAsync().Result;
			if (!result.IsSuccessStatusCode)
			{
				throw new HttpRequestException(
										string.Format("Http Client Error: {0}",
										result.StatusCode),
										new Exception(contentStr));
			}
			var resultObj = JsonConvert.DeserializeObject<HelloResponse>(contentStr);
			return resultObj;
        }
	}
}
