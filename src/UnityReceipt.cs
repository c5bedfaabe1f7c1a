/// <summary>
/// Serializable receipt holding store name, transaction ID and payload as strings.
/// </summary>
[System.Serializable]
public struct UnityReceipt
{
    public string Store;
    public string TransactionID;
    public string Payload;
};
