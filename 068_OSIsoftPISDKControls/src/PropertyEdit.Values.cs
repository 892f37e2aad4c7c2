namespace OSIsoft.PISDK.Controls
{
  using System;
  using System.Windows.Forms;

  using PITimeServer;
  using global::PISDK;

  internal partial class PropertyEdit
  {
    /// <summary>
    /// Sets the array controls for the type selected and, when updateUI is set, shows currentData:
    /// the elements of an array in the list ("index: value"), anything else as text in the edit
    /// box (PI objects by their path names).
    /// </summary>
    private void updateDataValue(bool updateUI)
    {
      bool isArray = false;
      if (0 <= dataTypes.SelectedIndex)
      {
        System.Type type = System.Type.GetType(typeMap[dataTypes.SelectedIndex]);
        isArray = type != null && type.IsArray;
      }
      dataValue.Enabled = arraySize.Enabled = lowerBound.Enabled = isArray;
      resizeButton.Enabled = addButton.Enabled = deleteButton.Enabled = acceptBut.Enabled = isArray && !viewOnly;
      editPIObject.Enabled = currentData is PIModule || currentData is PIAlias || currentData is PIProperty || currentData is PIHeading;
      if (!updateUI)
        return;

      if (isArray && currentData is Array)
      {
        Array array = (Array)currentData;
        int lb = array.GetLowerBound(0);
        dataValue.Items.Clear();
        for (int i = 0; i < array.Length; i++)
          dataValue.Items.Add((i + lb).ToString() + ": " + array.GetValue(i + lb));
        arraySize.Text = array.Length.ToString();
        lowerBound.Text = lb.ToString();
        if (0 <= lastDataIdx && lastDataIdx < array.Length)
          dataValue.SelectedIndex = lastDataIdx;
      }
      else if (currentData == null)
        dataValueText.Text = "";
      else if (currentData is PITime)
      {
        PITimeFormat format = new PITimeFormatClass();
        format.UTCSeconds = ((PITime)currentData).UTCSeconds;
        dataValueText.Text = format.OutputString;
      }
      else if (currentData is PIModule)
        dataValueText.Text = getModulePathName((PIModule)currentData, "");
      else if (currentData is PIAlias)
        dataValueText.Text = getAliasPathName((PIAlias)currentData);
      else if (currentData is PIProperty)
        dataValueText.Text = getPropertyPathName((PIProperty)currentData, "");
      else if (currentData is PIHeading)
        dataValueText.Text = getHeadingPathName((PIHeading)currentData);
      else if (currentData is PIPoint)
        dataValueText.Text = "\\\\" + ((PIPoint)currentData).Server.Name + "\\" + ((PIPoint)currentData).Name;
      else if (currentData is Server)
        dataValueText.Text = ((Server)currentData).Name;
      else if (currentData is PIValue)
        dataValueText.Text = Convert.ToString(((PIValue)currentData).Value);
      else
        dataValueText.Text = currentData.ToString();
    }

    /// <summary>
    /// Finds the object of the type selected: a tag through the tag search, anything else by the
    /// path typed in the edit box (a server name, or "\\server\module..." for module-database
    /// objects).
    /// </summary>
    private void searchButton_Click(object sender, System.EventArgs e)
    {
      if (0 > dataTypes.SelectedIndex)
        return;
      try
      {
        string type = typeMap[dataTypes.SelectedIndex];
        object found = null;
        if (type == "PIPoint")
        {
          PointList points = new TagSearch().showTagSearch(new string[0], SearchOptions.SingleSelect);
          if (points != null && points.Count > 0)
            found = points[1];
        }
        else if (type == "Server")
          found = new PISDKClass().Servers[dataValueText.Text.TrimStart('\\')];
        else
          found = ((IPISDK2)new PISDKClass()).GetMDBObject(dataValueText.Text, null);
        if (found != null)
        {
          currentData = found;
          updateDataValue(true);
        }
      }
      catch (Exception exc)
      {
        MessageBox.Show(this, "Search error: " + exc.Message);
      }
    }
  }
}
