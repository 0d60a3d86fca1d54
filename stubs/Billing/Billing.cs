// Stand-in for the receipt-validation helpers (GooglePurchaseData reads a Unity IAP Google Play receipt; Validator.ReceiptWithPK is the body sent to the validator).
using System;
using System.Text.Json;

public class GooglePurchaseData
{
    public string inAppPurchaseData;
    public string inAppDataSignature;

    public GooglePurchaseData(string receipt)
    {
        using var doc = JsonDocument.Parse(receipt);
        if (!doc.RootElement.TryGetProperty("Payload", out var payloadText) || payloadText.ValueKind != JsonValueKind.String) return;
        using var payload = JsonDocument.Parse(payloadText.GetString());
        inAppPurchaseData = Field(payload.RootElement, "json");
        inAppDataSignature = Field(payload.RootElement, "signature");
    }

    static string Field(JsonElement e, string name) => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
}

public static class Validator
{
    [Serializable]
    public class ReceiptWithPK
    {
        public string data;
        public string signature;
        public ReceiptWithPK(string data, string signature) { this.data = data; this.signature = signature; }
    }
}
