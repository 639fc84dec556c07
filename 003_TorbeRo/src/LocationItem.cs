/*
 * Pairs a region code, kept as a string, with a display name so that regions can sit in a list
 * control. ToString returns the display name, which a ComboBox shows, and callers read the code
 * back with GetRegionCode. The two constructors differ only in whether the code comes from a
 * BucketLocation value or from a ready string. GetDefaultRegions builds the fixed set of bucket
 * locations with their localized names.
 */
using System;
using System.Collections.Generic;

using TorbeRo.Client.IO;

class LocationItem
{
  /// <summary>
  /// Display name, returned by ToString as well as by GetDisplayName.
  /// </summary>
  private string m_description;

  private string regionStr;

  public LocationItem(BucketLocation regionAmazon, string regionName)
  {
    SetDisplayName(regionName);
    // The code is stored as the enum member's name text, not as its numeric value.
    SetRegionCode(regionAmazon.ToString());
  }

  public LocationItem(string regionAmazon, string regionName)
  {
    SetDisplayName(regionName);
    SetRegionCode(regionAmazon);
  }

  public string GetDisplayName()
  {
    return m_description;
  }

  private void SetDisplayName(string value)
  {
    m_description = value;
  }

  public string GetRegionCode()
  {
    return regionStr;
  }

  private void SetRegionCode(string value)
  {
    regionStr = value;
  }

  public override string ToString()
  {
    return GetDisplayName();
  }

  public static List<LocationItem> GetDefaultRegions()
  {
    // Eight entries. A new list is built on each call, and this order is the order in which a
    // caller adding them to a list would show them.
    return new List<LocationItem>()
             {
               new LocationItem(BucketLocation.US, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationUS),
               new LocationItem(BucketLocation.USWestNCalifornia, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationUSWestCA),
               new LocationItem(BucketLocation.USWestOregon, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationUSWestOR),
               new LocationItem(BucketLocation.EU, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationEU),
               new LocationItem(BucketLocation.TokyoJapan, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationTokyo),
               new LocationItem(BucketLocation.SingaporeAsia, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationSingapore),
               new LocationItem(BucketLocation.SAOPauloBrazil, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationSaoPaulo),
               new LocationItem(BucketLocation.SydneyAUS, TorbeRo.Backup.Console.Properties.Resources.strAmazonBucketLocationSydney),
             };
  }
}
