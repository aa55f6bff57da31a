/*
 * Drives the redeem branch page over HTTP against seeded rows and checks both the rendered grids
 * and the database. Each test calls Open first to fill page. Post resends that page's hidden
 * fields with overrides and replaces page with the reply, so every later scrape and post sees the
 * latest postback.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using Xunit;

// Works the page of the running site (./start.sh) as a browser does, on redeem 9000 and shops 9001-9007 of its own.
public class RedeemManagementSetBranchTests : IDisposable
{
    /// <summary>
    /// Links are removed by redeem or by shop, so links from any redeem to these shops are cleared
    /// too.
    /// </summary>
    const string Clean = "delete from productlevel where ProductLevelID between 9001 and 9007; delete from redeempointshoplink where RedeemID = 9000 or ShopID between 9001 and 9007;" +
        "delete from redeempointsetting where RedeemID = 9000;";
    /// <summary>
    /// The cookie container keeps the session set by the sign-in stub for later requests.
    /// </summary>
    readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    string page = "";

    public RedeemManagementSetBranchTests()
    {
        // Cleans before seeding so leftover rows cannot collide with the inserts; 9003, 9004 and
        // 9005 each differ from the free shops in one of the last three columns, and no list
        // should show them.
        Sql(Clean + "insert into redeempointsetting(RedeemID) values (9000);" +
            "insert into productlevel values (9001,'Shop A',1,0,0),(9002,'Shop B',1,0,0),(9003,'Master',1,1,0),(9004,'Gone',1,0,1)," +
            "(9005,'Office',0,0,0),(9006,'Shop C',1,0,0),(9007,'Shop D',1,0,0); insert into redeempointshoplink values (9000,9006),(9000,9007);");
    }

    public void Dispose() => Sql(Clean);

    /// <summary>
    /// Opens a new connection on each call; only the select queries use the returned value.
    /// </summary>
    static object? Sql(string sql)
    {
        using var conn = new MySqlConnection("Server=localhost;Database=pos;User Id=pos;Password=pos");
        conn.Open();
        return new MySqlCommand(sql, conn).ExecuteScalar();
    }

    /// <summary>
    /// StaffID 7 here is the value later expected in updateBy.
    /// </summary>
    async Task Open() => page = await client.GetStringAsync("stubs/SignIn.aspx?StaffID=7&KeyID=9000");

    async Task Post(params string[] fields)
    {
        // Matches only hidden inputs written as type, name, id, value in that order, and
        // HTML-decodes their values.
        var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        // Overrides replace hidden fields of the same name; any text after a second equals sign is
        // dropped.
        foreach (var field in fields) form[field.Split('=')[0]] = field.Split('=')[1];
        var response = await client.PostAsync("RedeemManagementSetBranch.aspx?KeyID=9000", new FormUrlEncodedContent(form));
        page = await response.Content.ReadAsStringAsync();
    }

    // The shop IDs of this test's shops that a list shows, in order.
    string[] Ids(string grid) => Regex.Matches(Regex.Match(page, $"id=\"{grid}\".*?</table>", RegexOptions.Singleline).Value, @"<td>(900\d)</td>")
        .Select(m => m.Groups[1].Value).Order().ToArray();

    /// <summary>
    /// Pairs a checkbox name with the shop ID cell that follows it and appends =on, as a checked
    /// box posts.
    /// </summary>
    string Box(string grid, string id) => Regex.Match(page, $"name=\"({grid}\\$ctl\\d+\\$ckID)\"[^>]*/></td><td>{id}</td>").Groups[1].Value + "=on";

    [Fact]
    public async Task OpenListsLinkedShopsAndFreeShops()
    {
        await Open();
        Assert.Equal(["9006", "9007"], Ids("GvBranch"));
        Assert.Equal(["9001", "9002"], Ids("GvProductleve"));
    }

    [Fact]
    public async Task AddLinksCheckedShops()
    {
        await Open();
        // With no box checked the page only alerts, so the links stay at 2 and updateBy stays
        // null.
        await Post("bntOk=เพิ่ม");
        Assert.Contains("alert('กรุณาเลือกรายการที่ต้องการ')", page);
        Assert.Equal(2L, Sql("select count(*) from redeempointshoplink where RedeemID = 9000"));
        Assert.Equal(DBNull.Value, Sql("select updateBy from redeempointsetting where RedeemID = 9000"));

        await Post("bntOk=เพิ่ม", Box("GvProductleve", "9001"), Box("GvProductleve", "9002"));
        Assert.Contains("alert('ทำรายการเรียบร้อย')", page);
        // The two seeded links plus 9001 and 9002 give 4.
        Assert.Equal(4L, Sql("select count(*) from redeempointshoplink where RedeemID = 9000"));
        Assert.Equal(7, Sql("select updateBy from redeempointsetting where RedeemID = 9000 and UpdateDate is not null"));
        Assert.Equal(["9001", "9002", "9006", "9007"], Ids("GvBranch"));
        Assert.Empty(Ids("GvProductleve"));
    }

    [Fact]
    public async Task RemoveUnlinksCheckedShops()
    {
        await Open();
        await Post("bntDeleteShop=ลบ");
        Assert.Contains("alert('ยังไม่ได้เลือกรายการ')", page);
        Assert.Equal(2L, Sql("select count(*) from redeempointshoplink where RedeemID = 9000"));

        await Post("bntDeleteShop=ลบ", Box("GvBranch", "9006"));
        Assert.Contains("alert('ลบ รายการเรียบร้อย')", page);
        Assert.Equal("9007", Sql("select group_concat(ShopID) from redeempointshoplink where RedeemID = 9000"));
        Assert.Equal(["9007"], Ids("GvBranch"));
        Assert.Equal(["9001", "9002", "9006"], Ids("GvProductleve"));
    }

    [Theory]
    [InlineData("GvProductleve", "LinkBranchSelect", "LinkBranchClear")]
    [InlineData("GvBranch", "LinkButtonSelectPro", "LinkButtonClearPro")]
    public async Task SelectAllThenClearEveryBox(string grid, string select, string clear)
    {
        await Open();
        // Rereads page on each call, so it sees the reply to the latest post.
        string[] Boxes() => Regex.Matches(page, $"<input[^>]*name=\"{grid}\\$[^>]*>").Select(m => m.Value).ToArray();
        // Posting a link's name as the event target replays its click.
        await Post("__EVENTTARGET=" + select);
        Assert.NotEmpty(Boxes());
        Assert.All(Boxes(), box => Assert.Contains("checked=\"checked\"", box));
        await Post("__EVENTTARGET=" + clear);
        Assert.All(Boxes(), box => Assert.DoesNotContain("checked", box));
    }
}
