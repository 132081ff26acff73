// Stand-in for the CountriesFlags package: country names, placeholder flags, and a location taken from the machine's region setting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class CountriesFlags
{
    public class LocationData
    {
        public string countryCode;
    }

    public static readonly Dictionary<string, string> countryCodes_NamesMapping = new Dictionary<string, string>
    {
        { "US", "United States" },
        { "GB", "United Kingdom" },
        { "JP", "Japan" },
        { "KR", "South Korea" },
        { "CN", "China" },
        { "DE", "Germany" },
        { "FR", "France" },
        { "BR", "Brazil" }
    };

    public static Sprite LoadFlag(string countryCode)
    {
        return Resources.Load<Sprite>("Flags/" + countryCode);
    }

    // The geolocation service cannot be reached from here: the country is the machine's region (or the REGION variable),
    // and a machine with no region answers as an unreachable service does.
    public static void GetLocation(MonoBehaviour owner, Action<LocationData, bool> callback)
    {
        owner.StartCoroutine(Locate(callback));
    }

    static IEnumerator Locate(Action<LocationData, bool> callback)
    {
        yield return null;
        string region = Environment.GetEnvironmentVariable("REGION");
        // The machine's own culture (from LANG), which the host's invariant culture does not change; a language alone names no region.
        CultureInfo machine = CultureInfo.InstalledUICulture;
        if (string.IsNullOrEmpty(region) && machine.Name != "" && !machine.IsNeutralCulture)
        {
            region = new RegionInfo(machine.Name).TwoLetterISORegionName;
        }
        if (string.IsNullOrEmpty(region) || Application.internetReachability == NetworkReachability.NotReachable)
        {
            callback(null, true);
        }
        else
        {
            callback(new LocationData { countryCode = region }, false);
        }
    }
}
