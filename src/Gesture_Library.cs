/*
 * Loads gesture templates from a CSV text resource and keeps them both as parsed rows (elems) and
 * as normalized Gesture_Recognize objects (library). Each time a gesture is added, it writes the
 * whole set back to a CSV file under the persistent data path. The first line of the resource
 * holds column names, which are kept only so they can be written back. Every later row holds an
 * ID, a name and a point list, with points separated by '|' and each point's x and y separated by
 * '_'. LoadLibrary needs to run before AddGesture, since the saved file holds only the header and
 * rows in memory at that moment.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using Nordarex.ZalviNix;

public class Gesture_Library : Singleton<Gesture_Library>
{
    // 設定しているライブラリ名。
    private string libraryName;

    // ライブラリファイルの項目部分のデータを格納する配列。
    private string[] columns;

    /// <summary>
    /// One parsed row, kept so that AddGesture can rewrite every row of the file.
    /// </summary>
    [Serializable]
    public class TGestureElems
    {
        public int ID;
        public String Name;
        public List<Vector2> Points;
    };
    private List<TGestureElems> elems = new List<TGestureElems>();
    
    /// <summary>
    /// Holds the normalized gestures in the same order as elems, since both loading and adding
    /// append to the two lists together.
    /// </summary>
    private List<Gesture_Recognize> library = new List<Gesture_Recognize>();
    public List<Gesture_Recognize> Library { get { return library; } }

    private char _separator = ',';  // CSVファイル用の区切り文字。
    private char _separator1 = '|';  // CSVファイル用の区切り文字。
    private char _separator2 = '_';  // CSVファイル用の区切り文字。

    public Gesture_Library()
    {
        libraryName = "GesturesLibrary";
    }

    public void LoadLibrary()
    {
        var asset = Resources.Load(libraryName, typeof(TextAsset)) as TextAsset;
        if (null == asset)
        {
            // A missing resource leaves both lists and the header unchanged.
            return;
        }

        string[] lines;
        using (var stream = new MemoryStream(asset.bytes))
        using (var reader = new StreamReader(stream))
        {
            var firstLine = reader.ReadLine();
            columns = firstLine.Split(_separator);

            var content = reader.ReadToEnd();
            // Rows are split on Environment.NewLine, the same break that AddGesture writes.
            lines = content.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        }

        for (int i = 0; i < lines.Length; i++)
        {
            var l = lines[i];
            // Skips blank rows, such as the empty one after a trailing line break.
            if (String.IsNullOrEmpty(l))
            {
                continue;
            }

            TGestureElems elem = new TGestureElems();
            // For example, the row 3,circle,0.5_1|2_0 gives ID 3, the name circle and the points
            // (0.5, 1) and (2, 0).
            string[] values = l.Split(_separator);
            elem.ID = Convert.ToInt32(values[0]);
            elem.Name = values[1];
            // An empty point field leaves Points null, and that null is passed on to
            // Gesture_Recognize.
            if (0 < values[2].Length)
            {
                elem.Points = new List<Vector2>() { };
                string[] pairs = values[2].Split(_separator1);
                for (int j = 0; j < pairs.Length; j++)
                {
                    string[] single_values = pairs[j].Split(_separator2);
                    var point = new Vector2();
                    // Parsed with the invariant culture, matching how AddGesture writes the numbers.
                    point.x = (float)Convert.ToDouble(single_values[0], CultureInfo.InvariantCulture);
                    point.y = (float)Convert.ToDouble(single_values[1], CultureInfo.InvariantCulture);
                    elem.Points.Add(point);
                }
            }
            elems.Add(elem);

            var newGesture = new Gesture_Recognize(elem.Points, elem.ID, elem.Name);
            // Each loaded gesture is normalized before it joins the library.
            newGesture.Normalize();
            library.Add(newGesture);
        }
    }

    public bool AddGesture(Gesture_Recognize gesture)
    {
        gesture.Normalize();
        library.Add(gesture);

        TGestureElems elem = new TGestureElems();
        // Gestures added at runtime are saved with ID -1.
        elem.ID = -1;
        elem.Name = gesture.Name;
        elem.Points = gesture.Points;
        elems.Add(elem);

        try
        {
            var filePath = libraryName + ".csv";
            filePath = Path.Combine(Application.persistentDataPath, filePath);

            // When no header was loaded, the file starts with an empty first line.
            var newData = (null != columns ? string.Join(_separator.ToString(), columns) : string.Empty) + Environment.NewLine;
            for (int i = 0; i < elems.Count; i++)
            {
                var ValueText = string.Empty;
                // Every row is rebuilt on each call, so the file is rewritten in full rather than
                // appended to.
                newData += elems[i].ID.ToString() + _separator + elems[i].Name + _separator;
                // A row loaded with an empty point field has no points to write.
                foreach (Vector2 e in elems[i].Points ?? new List<Vector2>())
                {
                    ValueText += e.x.ToString(CultureInfo.InvariantCulture) + _separator2 + e.y.ToString(CultureInfo.InvariantCulture) + _separator1;
                }

                if (0 < ValueText.Length)
                {
                    // Drops the trailing '|' left by the loop: points (0.5, 1) and (2, 0) give
                    // 0.5_1|2_0| and then 0.5_1|2_0.
                    ValueText = ValueText.Remove(ValueText.Length - 1, 1);
                }
                newData += ValueText + Environment.NewLine;
            }

            // Overwrites any earlier file. If writing throws, the gesture still stays in both
            // in-memory lists and the method returns false.
            File.WriteAllText(filePath, newData);
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            return false;
        }
    }
}
