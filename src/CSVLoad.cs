/*
 * Loads the game's table data from CSV text into lists of rows, where each row is a dictionary
 * from column header to cell text. Awake parses seven assets from files into named lists, in a
 * fixed order. ReadCsvResource, ParseCsv and ReadCsv differ only in where the text comes from. All
 * three split it with SplitCSV and then skip empty rows and rows whose first cell starts with '#'.
 * The first row left is taken as the header. Each later row maps the header names to its cells; a
 * missing cell becomes null, and when a header name repeats, the later column wins.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CSVLoad : MonoBehaviour {
    /// <summary>
    /// Order matters: index 0 is mountain, then achivement, zhisouSay, guide, items, skill and
    /// building, so at least seven assets are needed.
    /// </summary>
    public TextAsset[] files;

    /// <summary>
    /// Set in Awake so other scripts can reach the parsed tables.
    /// </summary>
    public static CSVLoad instance;


    //配置文件List
    public List<Dictionary<string, string>> mountain = new List<Dictionary<string, string>>();
    public List<Dictionary<string, string>> achivement = new List<Dictionary<string, string>>();
    public List<Dictionary<string, string>> zhisouSay = new List<Dictionary<string, string>>();
    public List<Dictionary<string, string>> guide = new List<Dictionary<string, string>>();
    public List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
    public List<Dictionary<string, string>> skill = new List<Dictionary<string, string>>();
    public List<Dictionary<string, string>> building = new List<Dictionary<string, string>>();

    private void Awake() {
        instance = this;
        DownloadCSV();
    }
    //从本地文件中读取配置
    public void DownloadCSV () {
        // Each list is replaced by a new parse, not appended to, so calling this again reloads the
        // tables.
        mountain = ParseCsv(files[0].text);
        achivement = ParseCsv(files[1].text);
        zhisouSay = ParseCsv(files[2].text);
        guide = ParseCsv(files[3].text);
        items = ParseCsv(files[4].text);
        skill = ParseCsv(files[5].text);
        building = ParseCsv(files[6].text);
    }

    public static void logMessage(List<Dictionary<string, string>> tmp) {
        foreach(Dictionary<string, string> dict in tmp) {
            foreach(string key in dict.Keys) {
                Debug.Log("key:" + key + "value:" + dict[key]);
            }
        }
    }

    /// <summary>
    /// 载入在Resource文件夹下的csv资源文件，构造list
    /// </summary>
    /// <param name="name">csv文件在Resource文件夹内的路径</param>
    public static List<Dictionary<string, string>> ReadCsvResource ( string name ) {
        TextAsset txt = Resources.Load<TextAsset>(name);
        string contain = txt.text;
        List<List<string>> stringGrids = SplitCSV(contain, true);
        List<string> header = new List<string>();
        List<Dictionary<string, string>> parentgrid = new List<Dictionary<string, string>>();
        for(int i = 0; i < stringGrids.Count; i++) {
            List<string> stringGrid = stringGrids[i];
            if(stringGrid.Count == 0) {
                continue;
            }
            // A row with a single empty cell is a blank line.
            if(stringGrid.Count == 1 && string.IsNullOrEmpty(stringGrid[0])) {
                continue;
            }
            // Only the first cell is checked for the comment mark.
            if(IsAnnotation(stringGrid[0])) {
                continue;
            }
            // The first row that survives the skips becomes the header, and it is never itself
            // added as data.
            if(header.Count == 0) {
                header.AddRange(stringGrid);
            } else {
                Dictionary<string, string> row = new Dictionary<string, string>();
                for(int j = 0; j < header.Count; j++) {
                    // A short row gets null for its missing columns. For example, with the header
                    // id,name,hp the row 1,a gives hp = null. Cells beyond the header's length are
                    // dropped.
                    string tmp = j < stringGrid.Count ? stringGrid[j] : null;
                    // When a header name appears twice, the later column's value overwrites the
                    // earlier one.
                    if(row.ContainsKey(header[j])) {
                        row[header[j]] = tmp;
                    } else {
                        row.Add(header[j], tmp);
                    }
                }
                parentgrid.Add(row);
            }
        }
        return parentgrid;
    }
	
    /// <summary>
    /// 将内容parse成list
    /// </summary>
    /// <param name="contain">参考文件</param>
    public static List<Dictionary<string, string>> ParseCsv ( string contain ) {
        List<List<string>> stringGrids = SplitCSV(contain, true);
        List<string> header = new List<string>();
        List<Dictionary<string, string>> parentgrid = new List<Dictionary<string, string>>();
        for(int i = 0; i < stringGrids.Count; i++) {
            List<string> stringGrid = stringGrids[i];
            if(stringGrid.Count == 0) {
                continue;
            }
            if(stringGrid.Count == 1 && string.IsNullOrEmpty(stringGrid[0])) {
                continue;
            }
            if(IsAnnotation(stringGrid[0])) {
                continue;
            }
            if(header.Count == 0) {
                header.AddRange(stringGrid);
            } else {
                Dictionary<string, string> row = new Dictionary<string, string>();
                for(int j = 0; j < header.Count; j++) {
                    string tmp = j < stringGrid.Count ? stringGrid[j] : null;
                    if(row.ContainsKey(header[j])) {
                        row[header[j]] = tmp;
                    } else {
                        row.Add(header[j], tmp);
                    }
                }
                parentgrid.Add(row);
            }
        }
        return parentgrid;
    }

    public static List<Dictionary<string, string>> ReadCsv( string path ) {
        string contain = ReadCsvFile(path);
        List<List<string>> stringGrids = SplitCSV(contain, true);
        List<string> header = new List<string>();
        List<Dictionary<string, string>> parentgrid = new List<Dictionary<string, string>>();
		
        for(int i = 0; i < stringGrids.Count; i++) {
            List<string> stringGrid = stringGrids[i];
            if(stringGrid.Count == 0) {
                continue;
            }
            if(stringGrid.Count == 1 && string.IsNullOrEmpty(stringGrid[0])) {
                continue;
            }
            if(IsAnnotation(stringGrid[0])) {
                continue;
            }
			
            if(header.Count == 0) {
                header.AddRange(stringGrid);
            } else {
                Dictionary<string, string> row = new Dictionary<string, string>();
                for(int j = 0; j < header.Count; j++) {
                    string tmp = j < stringGrid.Count ? stringGrid[j] : null;
                    if(row.ContainsKey(header[j])) {
                        row[header[j]] = tmp;
                    } else {
                        row.Add(header[j], tmp);
                    }
                }
                parentgrid.Add(row);
            }
        }
        return parentgrid;
    }
	
    public static string ReadCsvFile( string path ) {
        if(path.IndexOf("://") < 0) {
            path = "file://" + path;
        }
		
        using(WWW www = new WWW(path)) {
            // Blocks the calling thread until the request completes.
            while(!www.isDone) {
            }
            // Empty or missing text is raised as an exception.
            if (string.IsNullOrEmpty(www.text)) {
                throw new System.Exception(www.text);
            }
            return www.text;
        }
    }

    /// <summary>
    /// 判定是注释
    /// </summary>
    /// <param name="src"></param>
    public static bool IsAnnotation( string src ) {
        // Leading whitespace is skipped, and the first other character decides: "  #x" is a
        // comment and "a#" is not. An empty or all-whitespace string is not a comment.
        for (int i = 0; i < src.Length; i++) {
            if (char.IsWhiteSpace(src, i)) {
                continue;
            }
            if (src[i] == '#') {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Reads the text one character at a time; isArea marks that the reader is inside a quoted
    /// cell. With skipWhiteSpace set, each cell is trimmed as it is stored.
    /// </summary>
    public static List<List<string>> SplitCSV( string src, bool skipWhiteSpace ) {

        if(src == null || src.Length == 0) {
            return new List<List<string>>();
        }
		
        StringBuilder buffer = new StringBuilder();
        List<List<string>> lines = new List<List<string>>();
        List<string> list = new List<string>();
        bool isArea = false;
        int count = 0;
		
        for (int i = 0; i < src.Length; i++) {
            char v = src[i];
            // A newline ends the row even inside quotes, so a quoted cell cannot span lines. One
            // following \r or \n is consumed as well, so "\r\n" counts as a single break. At the
            // last character this lookahead is past the end; the exception is caught, the source
            // is logged, and the row still ends.
            if (v == '\r' || v == '\n') {
                try {
                    if (src[i+1] == '\r' || src[i + 1] == '\n') i++;
                }catch(Exception) {
                    Debug.Log(src);
                }
                list.Add(skipWhiteSpace ? buffer.ToString().Trim() : buffer.ToString());
                buffer.Remove(0, buffer.Length);
                isArea = false;
                lines.Add(list);
                list = new List<string>();
            } else if (v == '"') {
                // Inside quotes, a doubled quote adds one literal quote, and a quote followed by a
                // comma ends the cell. Any other following character closes the quote and is read
                // again normally. For example, "a""b",c gives the cells a"b and c.
                if (isArea) {
                    i++;
                    if (i >= src.Length) {
                        isArea = false;
                    } else {
                        v = src[i];
                        if (v == '"') {
                            buffer.Append(v);
                        } else if (v == ',') {
                            list.Add(skipWhiteSpace ? buffer.ToString().Trim() : buffer.ToString());
                            buffer.Remove(0, buffer.Length);
                            isArea = false;
                        } else {
                            i--;
                            isArea = false;
                        }
                    }
                } else {
                    // An opening quote is not stored, and a quote in the middle of an unquoted
                    // cell also starts quoted mode.
                    isArea = true;
                }
            } else if (v == ',') {
                if (isArea) {
                    buffer.Append(v);
                } else {
                    list.Add(skipWhiteSpace ? buffer.ToString().Trim() : buffer.ToString());
                    buffer.Remove(0, buffer.Length);
                    isArea = false;
                }
            } else {
                buffer.Append(v);
            }
        }
		
        // A last row without a trailing newline is kept whenever it holds a cell.
        if (list.Count > 0 || buffer.Length > 0) {
            list.Add(skipWhiteSpace ? buffer.ToString().Trim() : buffer.ToString());
            lines.Add(list);
        }
        return lines;
    }
}
