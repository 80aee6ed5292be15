/*
 * Static economy tuning: ruby prices and ratios, life and gift timers, and two exchange tables.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RubySetup
{
    public static int ResurrectPriceRuby = 5;
    public static int StarToRubyRatio = 5;
    public static int LifeToRubyRatio = 5;
    public static int RubiesToGoldRatio = 1000;
    public static int MaxLives = 3;
    /// <summary>
    /// Written as products: 30 times 60 is 1800 here, and 24 times 60 times 60 is 86400 below.
    /// </summary>
    public static int LifeIncomeDelay = 30 * 60;
    public static float GiftsInterval = 24 * 60 * 60;
    public static int WealthUpdateTimeout = 5;

    /// <summary>
    /// Key per value grows with tier: 25000/25 is 1000, 1250000/1000 is 1250.
    /// </summary>
    public static Dictionary<int, int> goldExchangeRates = new Dictionary<int, int> {
        { 25000, 25 },
        { 52500, 50 },
        { 110000, 100 },
        { 230000, 200 },
        { 600000, 500 },
        { 1250000, 1000 },
    };

    public static Dictionary<int, int> starsExchangeRates = new Dictionary<int, int> {
        { 2, 10 },
        { 5, 25 },
        { 10, 50 },
        { 20, 100 },
        { 30, 150 },
        { 100, 400 },
    };
}
