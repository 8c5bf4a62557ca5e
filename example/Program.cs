/*
 * Builds a radio image from a CSV and checks it by a round trip. Rows fill NormalMemory entries,
 * Encode writes the lists into the image, and FObjectConvert wraps the image for BinaryFormatter.
 * The reopened file then goes through ToDatabase and Decode before the channels are printed.
 * Encode runs before ToFObject and Decode after ToDatabase, the same order the FObject round-trip
 * test uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ADMS14;

/// <summary>
/// Example.exe CHANNELS.csv FILE: reads channels (number 1-900, receive MHz, name, bank 1-24 or
/// empty) into the normal memory, saves the image as an FObject to FILE, opens FILE again and
/// prints the channels read back from it.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        // UTF-8 without a byte-order mark, so Japanese channel names print with no leading mark.
        Console.OutputEncoding = new UTF8Encoding(false);
        CSVFile csv = new CSVFile { FileName = args[0] };
        if (!csv.Read())
        {
            Console.WriteLine("Cannot read " + args[0]);
            return 1;
        }

        Database db = new Database();
        foreach (string[] row in csv.Data)
        {
            // Channel numbers in the CSV are 1-based, so row "1" fills index 0.
            BandMemory mem = db.NormalMemory[int.Parse(row[0]) - 1];
            // MemDel set to true is what makes Encode write the channel; false entries are
            // skipped.
            mem.MemDel = true;
            mem.MemUse = true;
            // Invariant culture parses "145.000" with a dot under any locale; the transmit
            // frequency equals the receive frequency.
            mem.RxFrq = mem.TxFrq = decimal.Parse(row[1], CultureInfo.InvariantCulture);
            mem.MemName = row[2];
            // The bank column is optional; "3" sets Bank[2].
            if (row.Length > 3 && row[3] != "")
                mem.Bank[int.Parse(row[3]) - 1] = true;
        }
        db.Encode();
        FObject obj = new FObject();
        FObjectConvert.ToFObject(db, obj);
        using (FileStream file = File.Create(args[1]))
            new BinaryFormatter().Serialize(file, obj);

        Database opened = new Database();
        using (FileStream file = File.OpenRead(args[1]))
            FObjectConvert.ToDatabase(opened, (FObject)new BinaryFormatter().Deserialize(file));
        opened.Decode();
        for (int i = 0; i < opened.NormalMemory.Count; i++)
        {
            BandMemory mem = opened.NormalMemory[i];
            // Only channels marked present in the reopened image are printed.
            if (!mem.MemDel)
                continue;
            List<string> banks = new List<string>();
            for (int bank = 0; bank < mem.Bank.Length; bank++)
                if (mem.Bank[bank])
                    banks.Add((bank + 1).ToString());
            // The format shows at least three and up to six decimals, so 145 prints as 145.000 and
            // 145.00625 as 145.00625.
            Console.WriteLine("{0,3}  {1,10:0.000###} MHz  {2,-16} banks: {3}", i + 1, mem.RxFrq, mem.MemName, string.Join(",", banks));
        }
        return 0;
    }
}
