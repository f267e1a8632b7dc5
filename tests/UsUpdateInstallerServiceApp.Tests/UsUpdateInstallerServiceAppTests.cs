/*
 * Checks three parts of the update installer. Its API models read camelCase JSON: bits is
 * nullable, version is a decimal, status defaults to "", and the shipped products.json holds an
 * empty list. The Except extension takes an equality delegate. Log appends timestamped lines to
 * UsUpdateInstallerServiceApp.log beside the assembly.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UsLinqUtility;
using UsUpdateInstallerServiceApp;
using UsUpdateServiceApp.ApiModel;
using Xunit;

public class UsUpdateInstallerServiceAppTests
{
    [Fact]
    public void ApiModel_ReadsProductListAndProductUpdateAsTheApiSendsThem()
    {
        var products = JsonConvert.DeserializeObject<ProductApiResult>(
            "{\"data\":[{\"id\":1,\"name\":\"CarGest\",\"registryKey\":\"{A1}\",\"bits\":32},{\"id\":2,\"name\":\"TouchFlow\",\"registryKey\":\"TF\",\"bits\":null}]}");
        Assert.Equal(new[] { 1, 2 }, products.data.Select(p => p.id));
        Assert.Equal(32, products.data[0].bits);
        // "bits":null reads as null, so the field holds either a number or nothing.
        Assert.Null(products.data[1].bits);
        var shipped = Path.Combine(Path.GetDirectoryName(typeof(Log).Assembly.Location), "products.json");
        // products.json, shipped beside the assembly, parses to an empty data list.
        Assert.Empty(JsonConvert.DeserializeObject<ProductApiResult>(File.ReadAllText(shipped)).data);

        var update = JsonConvert.DeserializeObject<ProductUpdate>(
            "{\"id\":7,\"description\":\"Correzioni\",\"version\":2001000000,\"repository\":\"r\",\"fullOrPatch\":\"F\",\"hashFile\":\"h\"," +
            "\"filename\":\"setup.exe\",\"fileDate\":\"2021-03-04T10:00:00\",\"productId\":1,\"product\":null," +
            "\"releases\":[{\"id\":3,\"title\":\"Note\",\"description\":\"d\",\"date\":\"2021-03-04T00:00:00\",\"pub\":true,\"productUpdateId\":7,\"productUpdate\":null}]}");
        Assert.Equal(7, update.id);
        // The version is read as a decimal.
        Assert.Equal(2001000000m, update.version);
        Assert.Equal(1, update.productId);
        Assert.Equal("Note", update.releases.Single().title);
        // status is absent from the JSON yet reads "", not null.
        Assert.Equal("", update.status);
    }

    [Fact]
    public void Except_KeepsOnlyItemsWithoutAnEqualOneInTheSecondList()
    {
        var updates = new[] { new ProductUpdate { id = 1 }, new ProductUpdate { id = 2 }, new ProductUpdate { id = 3 } };
        var previous = new[] { new ProductUpdate { id = 2 } };
        // Keeps the items of the first list that have no match in the second by the delegate, in
        // their order: ids 1 and 3 remain.
        Assert.Equal(new[] { 1, 3 }, updates.Except(previous, (x, y) => x.id == y.id).Select(u => u.id));
        // Every item of previous has a match, so nothing remains.
        Assert.Empty(previous.Except(updates, (x, y) => x.id == y.id));
    }

    [Fact]
    public void Log_AppendsTimestampedLinesBesideTheExe()
    {
        var file = Path.Combine(Path.GetDirectoryName(typeof(Log).Assembly.Location), "UsUpdateInstallerServiceApp.log");
        // Deleting first makes lines[0] this test's first message.
        File.Delete(file);
        Log.ReportMessageWithTimestamp("inizio controllo");
        Log.ReportException(new InvalidOperationException("guasto"), "App.CheckProductUpdateAsync");
        var lines = File.ReadAllLines(file);
        Assert.EndsWith(" inizio controllo", lines[0]);
        // The first 19 characters must parse as a date and time.
        Assert.True(DateTime.TryParse(lines[0].Substring(0, 19), out _));
        // The exception line carries both the given source name and the exception's message.
        Assert.Contains("App.CheckProductUpdateAsync", lines[1]);
        Assert.Contains("guasto", lines[1]);
    }
}
