/*
 * Holds one store order tied to a character name; ToString joins all seven fields in declared
 * order with colons, and a null field prints as an empty segment, so only orderId set to X gives
 * ":X:::::".
 */
using System.Text;

public class PendingOrderDetail
{
    public string characterName;
    public string orderId;
    public string packageName;
    public string productId;
    public string purchaseToken;
    public string json;
    public string signature;

    public override string ToString()
    {
        var sb = new StringBuilder();

        sb.AppendFormat("{0}:{1}:{2}:{3}:{4}:{5}:{6}",
            characterName,
            orderId,
            packageName,
            productId,
            purchaseToken,
            json,
            signature);


        return sb.ToString();
    }
}
