namespace Assets.Script.Common
{
    /// <summary>
    /// All fields are strings; a default struct holds null in each of them.
    /// </summary>
    public struct PurchaseParam
    {
        public string productId;	/*!< Google & Apple : 사용할 상품 id */
        public string price;		/*!< Google & Apple : 상품 가격 */
        public string currencyCode;	/*!< Google & Apple : ISO 내 상품 화폐 부규 ( 코 리 아, 미 국 : KRW, USD)*/
        public string transactionId;/*!< Apple : 구매 번호 */
        public string receipt;		/*!< Google : 구매 영수증 */
    }
}
