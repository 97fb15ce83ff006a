/*
 * Stands in for the app's backend, which can't be had: serves exactly the calls the app's
 * WebClient makes, from a JSON data file (--data, default data.json beside it) holding the hello
 * settings, the accounts with their medias and the products. Orders are kept per device, in
 * memory and, with --orders FILE, in that file. Replies are written with Newtonsoft.Json, so they
 * follow the DTO attributes. Picture URLs point at the backend itself, which answers each with a
 * blank placeholder picture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using TwitterFollowers.DTO.Enums;
using TwitterFollowers.DTO.Requests;
using TwitterFollowers.DTO.Responses;

namespace Backend
{
    public class BackendData
    {
        public HelloResponse Hello { get; set; }
        public List<InfoResponse> Accounts { get; set; }
        public List<ProductResponse> Products { get; set; }
    }

    public class StoredOrder
    {
        public string DeviceId { get; set; }
        public string Receipt { get; set; }
        public OrderStatusResponse Order { get; set; }
    }

    public static class Backend
    {
        static readonly byte[] BlankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var data = JsonConvert.DeserializeObject<BackendData>(File.ReadAllText(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")));
            var ordersFile = app.Configuration["orders"];
            var orders = ordersFile != null && File.Exists(ordersFile) ? JsonConvert.DeserializeObject<List<StoredOrder>>(File.ReadAllText(ordersFile)) : new List<StoredOrder>();

            app.MapGet("hello/{os}/{deviceId}", () => Json(data.Hello));
            app.MapGet("info/{provider}", (HttpRequest request, string usernameOrId) =>
            {
                var account = data.Accounts.FirstOrDefault(a => string.Equals(a.UsernameOrId, usernameOrId?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (account == null)
                    return Results.NotFound();
                var self = $"{request.Scheme}://{request.Host}/pictures/";
                account.PictureUrl = self + account.UsernameOrId + ".png";
                account.Medias = account.Medias ?? new List<MediaResponse>();
                foreach (var media in account.Medias)
                    media.PictureUrl = self + media.Id + ".png";
                return Json(account);
            });
            app.MapGet("purchases/products/{os}/{provider}", (Provider provider) => Json(new ProductsListResponse { Products = data.Products.Where(p => p.Provider == provider) }));
            app.MapGet("purchases/products/{os}", () => Json(new ProductsListResponse { Products = data.Products }));
            app.MapPost("purchases/orders/new", async (HttpRequest request) =>
            {
                var purchase = JsonConvert.DeserializeObject<PurchaseRequest>(await new StreamReader(request.Body).ReadToEndAsync());
                var product = data.Products.FirstOrDefault(p => p.SKU == purchase?.ProductSKU && p.Provider == purchase.Provider);
                var problem = product == null ? "Unknown product"
                    : string.IsNullOrWhiteSpace(purchase.UsernameOrId) ? "No username"
                    : string.IsNullOrEmpty(purchase.Receipt) ? "No receipt"
                    : purchase.Receipt.StartsWith("FREE_") && !(product.IsFree || product.Price == 0 || data.Hello.TestMode) ? "A free receipt is only for a free product"
                    : null;
                if (problem != null)
                    return Results.BadRequest(problem);
                lock (orders)
                {
                    // The same receipt sent again (a restored purchase) names the order it made.
                    var stored = orders.FirstOrDefault(o => o.Receipt == purchase.Receipt);
                    if (stored == null)
                    {
                        stored = new StoredOrder
                        {
                            DeviceId = purchase.DeviceId,
                            Receipt = purchase.Receipt,
                            Order = new OrderStatusResponse
                            {
                                OrderId = orders.Count + 1,
                                UsernameOrId = purchase.UsernameOrId,
                                OrderDate = DateTimeOffset.Now,
                                ProductSKU = product.SKU,
                                ProductName = product.Name,
                                Status = OrderStatus.Pending,
                                StatusName = OrderStatus.Pending.ToString(),
                                FollowersCount = product.Quantity,
                                Provider = product.Provider,
                                ProviderName = product.Provider.ToString()
                            }
                        };
                        orders.Add(stored);
                        if (ordersFile != null)
                            File.WriteAllText(ordersFile, JsonConvert.SerializeObject(orders));
                    }
                    return Json($"Order #{stored.Order.OrderId} placed: {product.Name} for {purchase.UsernameOrId}. It will be delivered within 24 hours.");
                }
            });
            app.MapGet("purchases/orders/status/{deviceId}", (string deviceId) =>
            {
                lock (orders)
                    return Json(new OrdersStatusListResponse { Orders = orders.Where(o => o.DeviceId == deviceId).Select(o => o.Order).ToList() });
            });
            app.MapGet("pictures/{name}", () => Results.Bytes(BlankPicture, "image/png"));
            return app;
        }

        static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");
    }
}
