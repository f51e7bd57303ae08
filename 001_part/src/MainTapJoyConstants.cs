/*
 * Holds fixed display strings: one label shown while a purchase is in progress and eight labels
 * for AEther amounts from 1 to 2000. Because they are const, each value is compiled into every
 * place that uses it.
 */
using UnityEngine;

public static class MainTapJoyConstants
{
    public const string sPurchasing = "Purchasing..";
    public const string sBuy1 = "1 AEther";
    public const string sBuy10 = "10 AEther";
    public const string sBuy24 = "24 AEther";
    public const string sBuy70 = "70 AEther";
    public const string sBuy150 = "150 AEther";
    public const string sBuy320 = "320 AEther";
    public const string sBuy900 = "900 AEther";
    public const string sBuy2000 = "2000 AEther";
}
