// Stand-in for the device's store behind Unity Purchasing (Unity IAP, not available here): a
// purchase answers unpaid (OnPurchaseFailed) unless a test's own call AnswerPaid(true) says
// otherwise; then ProcessPurchase gets the product with a Google Play style receipt it makes.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static bool paid;

        public static readonly List<string> Attempts = new List<string>();

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.ConvertAll(d => new Product(d)));
        }

        public static void AnswerPaid(bool answerPaid)
        {
            paid = answerPaid;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Attempts.Add(product.definition.id);
            if (!paid)
            {
                Console.WriteLine("[STORE] purchase " + product.definition.id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = MakeReceipt();
            Console.WriteLine("[STORE] purchase " + product.definition.id + " paid: " + product.receipt);
            // The Pending or Complete answer is ignored here, so no purchase stays pending for a
            // later confirmation, unlike Unity, which delivers it again until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Answers success at once and replays no purchases, unlike Unity, which asks the App
            // Store and passes restored purchases to ProcessPurchase.
            callback(true);
        }

        private static string MakeReceipt()
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            string order = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "orderId", "GPA.STANDIN-" + Guid.NewGuid().ToString("N").Substring(0, 16) },
                { "purchaseToken", Guid.NewGuid().ToString("N") }
            }, options);
            string payload = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "json", order },
                { "signature", "" }
            }, options);
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", GooglePlay.Name },
                { "TransactionID", Guid.NewGuid().ToString("N") },
                { "Payload", payload }
            }, options);
        }
    }
}
