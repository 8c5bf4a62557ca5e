/*
 * Runs the full save path in memory: Encode, ToFObject, BinaryFormatter into a MemoryStream, then
 * Deserialize, ToDatabase and Decode into a new Database. It checks that channels and comments
 * from several lists come back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ADMS14;
using Xunit;

public class FObjectConvertTests
{
    [Fact]
    public void SavedFObjectOpensIntoTheSameChannelsAndComments()
    {
        Database db = new Database();
        // Only MemDel is set, not MemUse, and the channel still comes back present.
        db.NormalMemory[7].MemDel = true;
        db.NormalMemory[7].RxFrq = 145.0125m;
        db.NormalMemory[7].Step = 4;
        db.NormalMemory[7].MemName = "ハムラジオ";
        // Comments are carried by the FObject's comment arrays and come back per list and index.
        db.NormalMemory[7].Comment = "メモ";
        db.VhfMemory[59].Comment = "last";
        db.HomeMemory[0].Comment = "home";
        db.Encode();
        FObject obj = new FObject();
        FObjectConvert.ToFObject(db, obj);

        MemoryStream file = new MemoryStream();
        new BinaryFormatter().Serialize(file, obj);
        // Rewound so Deserialize reads from the start.
        file.Position = 0;
        Database back = new Database();
        FObjectConvert.ToDatabase(back, (FObject)new BinaryFormatter().Deserialize(file));
        back.Decode();

        Assert.True(back.NormalMemory[7].MemDel);
        Assert.Equal(145.0125m, back.NormalMemory[7].RxFrq);
        Assert.Equal("ハムラジオ", back.NormalMemory[7].MemName);
        Assert.Equal("メモ", back.NormalMemory[7].Comment);
        Assert.Equal("last", back.VhfMemory[59].Comment);
        Assert.Equal("home", back.HomeMemory[0].Comment);
        // A channel that had no comment comes back with null.
        Assert.Null(back.NormalMemory[8].Comment);
    }
}
