/*
 * Receives a payment-success string and parses it as &-separated key=value pairs. It then maps the
 * payCode value to a ChargeSku product and raises onFinishPendingTransaction with that product and
 * a count of 1. The event is static, so every listener gets results from whichever PaymentNotifier
 * receives the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 接收IAP 充值回调
/// </summary>
public class PaymentNotifier : MonoBehaviour
{
    public delegate void OnFinishPendingTransaction(string sku, int count);

    public static event OnFinishPendingTransaction onFinishPendingTransaction;

    /// <summary>
    /// r looks like a=1&amp;payCode=X; pieces without exactly one '=' are skipped, keys and values
    /// are trimmed, and a repeated key keeps its last value.
    /// </summary>
    public void OnPaySuccess(string r)
    {
        string[] apps = r.Split('&');
        Dictionary<string, string> list = new Dictionary<string, string>();

        for (int i = 0; i < apps.Length; ++i)
        {
            string[] key = apps[i].Split('=');
            if(key.Length == 2)
            {
                if (list.ContainsKey(key[0].Trim()))
                {
                    list[key[0].Trim()] = key[1].Trim();
                }
                else
                {
                    list.Add(key[0].Trim(), key[1].Trim());
                }

            }
        }


        Debug.LogWarning("支付完成，交易id：" + r);

        if (onFinishPendingTransaction != null)
        {
            string payCode = list.ContainsKey("payCode") ? list["payCode"] : string.Empty;
            string product = string.Empty;
            // An unknown or missing payCode leaves product empty, and the event still fires with
            // it.
            switch (payCode)
            {
                case "30000836586401":
                    {
                        product = ChargeSku.DuplicateSon;
                        break;
                    }
                case "30000836586402":
                    {
                        product = ChargeSku.ActivateLevel;
                        break;
                    }
                case "30000836586403":
                    {
                        product = ChargeSku.Coin400;
                        break;
                    }
                case "30000836586404":
                    {
                        product = ChargeSku.Coin1200;
                        break;
                    }
                case "30000836586405":
                    {
                        product = ChargeSku.Coin3600;
                        break;
                    }
                case "30000836586406":
                    {
                        product = ChargeSku.Coin40000;
                        break;
                    }
                case "30000836586407":
                    {
                        product = ChargeSku.Coin85000;
                        break;
                    }
            }
            onFinishPendingTransaction(product, 1);
        }
    }
}
