// Stand-in for the XLPay payment plug-in (Alipay, WeChat Pay): nothing is paid here. Every order answers
// Pay.StandInResult (default Cancel) on the next frame; only a test's own call may set it. Orders are kept in Pay.Orders.
using System.Collections.Generic;
using UnityStandIn;

namespace XLPay
{
    public class Pay
    {
        public enum PayResult { Success, Cancel, Dealing, Error }

        public delegate void PayCallback(PayResult result, int errorCode);

        public static PayResult StandInResult = PayResult.Cancel;

        // (method "aliPay"/"wxPay", appId, order string from the server)
        public static readonly List<(string method, string appId, string order)> Orders = new List<(string, string, string)>();

        public static void aliPay(string appId, string order, PayCallback callback)
        {
            Answer("aliPay", appId, order, callback);
        }

        public static void wxPay(string appId, string order, PayCallback callback)
        {
            Answer("wxPay", appId, order, callback);
        }

        static void Answer(string method, string appId, string order, PayCallback callback)
        {
            lock (Orders)
            {
                Orders.Add((method, appId, order));
            }
            PayResult result = StandInResult;
            Loop.Post(() => callback?.Invoke(result, result == PayResult.Success ? 0 : -1));
        }
    }
}
