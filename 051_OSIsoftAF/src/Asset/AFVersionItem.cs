/*
 * Keeps a list of AFVersion objects ordered from latest to earliest effective date and merges
 * fresh version records into it in place. Update sorts the incoming dcVersion array with the
 * descending comparer, then walks it by index. At each index it drops stale entries, keeps an
 * entry whose UpdateVersion accepts the record, and otherwise builds a new AFVersion against the
 * database found for that version's span. SetSingleVersion instead replaces the whole list with
 * one entry.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Asset
{
  internal class AFVersionItem
  {
    private AFUpdateStamp _lastUpdate = new AFUpdateStamp();

    public AFUpdateStamp LastUpdate
    {
      get { return _lastUpdate; }
    }

    /// <summary>
    /// Null until the first SetSingleVersion or Update call, so Versions can return null.
    /// </summary>
    private List<AFVersion> _versions;

    public List<AFVersion> Versions
    {
      get { return _versions; }
    }

    public void SetSingleVersion(AFVersion version)
    {
      if (_versions == null)
      {
        _versions = new List<AFVersion>();
      }
      else
      {
        _versions.Clear();
      }
      _versions.Add(version);
    }

    private static dcVersionInfoComparer _defaultComparer = new dcVersionInfoComparer();

    /// <summary>
    /// Orders by EffectiveDate descending so the latest version comes first; null records sort to
    /// the end.
    /// </summary>
    private class dcVersionInfoComparer : IComparer<dcVersion>
    {
      public int Compare(dcVersion x, dcVersion y)
      {
        if (x == null) return (y == null) ? 0 : 1;
        if (y == null) return -1;

        return (y.EffectiveDate.CompareTo(x.EffectiveDate));
      }
    }

    public void Update(
      AFIdentity identity,
      AFDatabase database,
      AFVersion parent,
      dcVersion[] newVersions)
    {
      LastUpdate.Set();

      List<dcVersion> sortedVersions = new List<dcVersion>(newVersions);
      sortedVersions.Sort(_defaultComparer);

      if (_versions == null)
      {
        _versions = new List<AFVersion>(sortedVersions.Count);
      }

      for (int i = 0; i < sortedVersions.Count; i++)
      {
        dcVersion version = sortedVersions[i];

        // Both lists run latest first, so existing entries later than the incoming record at this
        // index have no match in the new set; removing them shifts the next candidate into this
        // slot.
        while (i < _versions.Count && version.EffectiveDate < _versions[i].EffectiveDate.UtcTime)
        {
          _versions.RemoveAt(i);
        }

        AFVersion existingVersion = (i < _versions.Count) ? _versions[i] : null;

        // The record for the parent's version maps to the parent object itself rather than to a
        // newly built AFVersion.
        if (version.VersionID == parent.VersionID)
        {
          if (existingVersion == null)
          {
            _versions.Insert(i, parent);
          }
          else if (existingVersion.UpdateVersion(parent.OwnerAFObject, version) == false)
          {
            _versions[i] = parent;
          }
        }
        else
        {
          if (existingVersion == null ||
            existingVersion.UpdateVersion(null, version) == false)
          {
            // Date
            dcVersion previousVersion = (i > 0) ? sortedVersions[i - 1] : null;
            // The span ends at the earlier of the obsolete date and the next later version's
            // effective date; e.g. effective T2, unbounded obsolete date, next later version at T7
            // gives T7, which after GetQueryDate is kept no earlier than T2.
            DateTime dateOfVersion = version.ObsoleteDate;
            if (previousVersion != null && previousVersion.EffectiveDate < dateOfVersion)
            {
              dateOfVersion = previousVersion.EffectiveDate;
            }
            if (dateOfVersion != DateTime.MaxValue)
            {
              dateOfVersion = AFVersion.GetQueryDate(dateOfVersion);
              if (dateOfVersion < version.EffectiveDate) dateOfVersion = version.EffectiveDate;
            }

             AFDatabase dbAtDate = database.FindDatabase(dateOfVersion, false);

            AFVersion newVersion = new AFVersion(identity, dbAtDate, version);
            if (existingVersion == null)
            {
              _versions.Insert(i, newVersion);
            }
            else
            {
              _versions[i] = newVersion;
            }
          }
        }
      }
      // Leftover entries have no matching record; five existing against three incoming drops the
      // last two.
      while (_versions.Count > sortedVersions.Count)
      {
        _versions.RemoveAt(_versions.Count - 1);
      }
    }
  }
}
