using System;

namespace CyvaRex.Data.Format
{
    /// <summary>Kato scratch tester: tab-delimited text, first line "Kato" (*.txt).</summary>
    [Serializable]
    public class Kato : DataFile
    {
        protected override string FormatName => "Kato";
        protected override char Delimiter => '\t';
    }

    /// <summary>Scratch 3: comma-separated values, first line "Scratch3" (*.csv).</summary>
    [Serializable]
    public class Scratch3 : DataFile
    {
        protected override string FormatName => "Scratch3";
        protected override char Delimiter => ',';
    }

    /// <summary>Scratch 4: tab-delimited text that a spreadsheet opens, first line "Scratch4" (*.xls).</summary>
    [Serializable]
    public class Scratch4 : DataFile
    {
        protected override string FormatName => "Scratch4";
        protected override char Delimiter => '\t';
    }

    /// <summary>Scratch 5: semicolon-separated values, first line "Scratch5" (*.sdf).</summary>
    [Serializable]
    public class Scratch5 : DataFile
    {
        protected override string FormatName => "Scratch5";
        protected override char Delimiter => ';';
    }
}
