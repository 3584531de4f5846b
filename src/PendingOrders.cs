/*
 * Wraps a list of order details that starts empty; ToString puts each detail's colon-joined text
 * on its own line and returns an empty string when there are none.
 */
using System.Collections.Generic;
using System.Text;

public class PendingOrders
{
    public List<PendingOrderDetail> orders;

    public PendingOrders()
    {
        orders = new List<PendingOrderDetail>();
    }

    public override string ToString()
    {
        var sb = new StringBuilder();

        for (int i = 0; i < orders.Count; i++)
        {
            sb.AppendLine(orders[i].ToString());
        }

        return sb.ToString();
    }
}
