/*
 * Declares the asynchronous in-app purchase contract: buying a product, consuming one by SKU and
 * receipt, and listing products and existing purchases.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TwitterFollowers.DTO.Responses;
using TwitterFollowers.Shared.Models;

namespace TwitterFollowers.Shared.Services
{
    public interface IIAPService
    {
        Task<NativePurchaseResult> Purchase(NativePurchaseRequest purchaseRequest);
        Task ConsumePurchase(string productSKU, string receipt);
        /// <summary>
        /// Takes the server's product list as input and returns the same response type.
        /// </summary>
        Task<IEnumerable<ProductResponse>> GetProducts(IEnumerable<ProductResponse> serverProducts);
        Task<IEnumerable<NativePurchaseResult>> GetPurchases();
    }
}
