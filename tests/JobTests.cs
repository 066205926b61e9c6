/*
 * Runs scheduled jobs one per test. Each test seeds tables with Execute and an answer object with
 * Answer, runs the job by name with RunJob, and then asserts on tables read back with Query or on
 * the JObject that Posted returns. These helpers and RequestJsonCfg are inherited from
 * StandInEnvironment.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace JobReqWebData.Tests
{
    /// <summary>One test per job, each run with its quartz_jobs.xml entry against the stand-ins.</summary>
    public class JobTests : StandInEnvironment
    {
        /// <summary>
        /// Builds the answer object for JobGetData. containerWeight becomes the XD row's HuoZhong
        /// so a test can trace it into the database, and withYgt false sets YGT to null. Every list
        /// row is keyed by M1 or TGHU1, the keys the assertions query by.
        /// </summary>
        internal static object GetDataAnswer(string containerWeight, bool withYgt = true)
        {
            return new
            {
                XD = new[] { new { XiangHao = "TGHU1", MBLNO = "M1", HuoZhong = containerWeight, CreateTime = "2026-12-01T08:00:00" } },
                WL = new[] { new { MBLNO = "M1", HuoWuZhuangTai = "已放行" } },
                YGT = withYgt ? new
                {
                    QdPortChuanBoJiHua = new[] { new { TDH = "M1", YWCM = "SHIP A" } },
                    QdPortDanPiaoChuKouBGDFX = new[] { new { TDH = "M1", ENTRY_ID = "E1" } },
                    QdPortDanPiaoChuKouMTXX = new[] { new { XH = "TGHU1", MTMC = "海天" } },
                    QdPortDanPiaoChuKouYDBG = new[] { new { XH = "TGHU1", YWCM = "SHIP A" } },
                    QdPortDanPiaoChuKouZZFX = new[] { new { XH = "TGHU1", FXLBMC = "放行" } },
                } : null,
                SDITDS = new[] { new { MBLNO = "M1", BGFX = "1" } },
            };
        }

        [Fact]
        public async Task JobGetData_WritesEachListIntoItsTable()
        {
            Answer("getdata", GetDataAnswer("12000"));
            await RunJob("JobGetData");
            // Each list is expected in its own table: XD in PYChangZhanXiangHaoData, WL in
            // PYWuLiuXinXiWangData, each YGT list in the table of the same name, and SDITDS in
            // PYTongGuanWuLiuZhuangTai.
            Assert.Equal("12000", Query("select HuoZhong from PYChangZhanXiangHaoData where XiangHao='TGHU1'").Rows[0][0]);
            Assert.Equal("已放行", Query("select HuoWuZhuangTai from PYWuLiuXinXiWangData where MBLNO='M1'").Rows[0][0]);
            Assert.Equal("SHIP A", Query("select YWCM from QdPortChuanBoJiHua where TDH='M1'").Rows[0][0]);
            Assert.Equal("E1", Query("select ENTRY_ID from QdPortDanPiaoChuKouBGDFX where TDH='M1'").Rows[0][0]);
            Assert.Equal("海天", Query("select MTMC from QdPortDanPiaoChuKouMTXX where XH='TGHU1'").Rows[0][0]);
            Assert.Equal("SHIP A", Query("select YWCM from QdPortDanPiaoChuKouYDBG where XH='TGHU1'").Rows[0][0]);
            Assert.Equal("放行", Query("select FXLBMC from QdPortDanPiaoChuKouZZFX where XH='TGHU1'").Rows[0][0]);
            Assert.Equal("1", Query("select BGFX from PYTongGuanWuLiuZhuangTai where MBLNO='M1'").Rows[0][0]);
        }

        [Fact]
        public async Task JobGetCarrierData_WritesTheYZRowsWithTheirDownloadTime_AMissingFieldAsEmpty()
        {
            Answer("getcarrierdata", new
            {
                YZ = new[] { new { GID = "1", MBLNO = "M1", XiangHao = "TGHU1", YARDNAME = "海天", CUSTNAME = "demo", DongTaiShiJian = "2026-12-01 08:00", DiDian = "厦门", DongTai = "装船", status = "1", ChuanMing = "SHIP A", HangCi = "001E", ishppen = "0", Timezone = "+8", CreateTime = "2026-12-01" } }
            });
            await RunJob("JobGetCarrierData");
            // The answer has no remarks field, and the test expects an empty string there rather
            // than null. downloadtime is checked only against a yyyy-MM-dd HH:mm:ss pattern
            // because the test does not fix its value.
            DataTable rows = Query("select DongTai, remarks, downloadtime from YZCarrierData where MBLNO='M1' and XiangHao='TGHU1'");
            Assert.Equal("装船", rows.Rows[0]["DongTai"]);
            Assert.Equal("", rows.Rows[0]["remarks"]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", (string)rows.Rows[0]["downloadtime"]);
        }

        [Fact]
        public async Task JobSendATDRequest_PostsTheQueryRowsAndKeepsTheRequestInRequestJsonCfg_ForItsOwnerOnly()
        {
            // M1 has an empty ATD and M2 has one set; the expected bslist holds only M1, with
            // MBLNO, VESSEL and VOYAGE but no ATD.
            Execute("insert into op_seae (MBLNO, VESSEL, VOYAGE, ATD) values ('M1', 'SHIP A', '001E', ''); insert into op_seae (MBLNO, VESSEL, VOYAGE, ATD) values ('M2', 'SHIP B', '002W', '2026-12-01')");
            await RunJob("JobSendATDRequest");
            JObject posted = Posted("sendatdrequest");
            Assert.Equal("demo", (string)posted["custname"]);
            Assert.Equal("demo123", (string)posted["custpsw"]);
            Assert.Equal(JArray.Parse("[{\"MBLNO\":\"M1\",\"VESSEL\":\"SHIP A\",\"VOYAGE\":\"001E\"}]"), posted["bslist"]);
            Assert.Equal(posted, JObject.Parse(File.ReadAllText(RequestJsonCfg)));
            // The request file must equal the posted body, which carries the password, and be
            // readable and writable by its owner only. File.GetUnixFileMode is unsupported on
            // Windows, so this test needs a Unix host.
            Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite, File.GetUnixFileMode(RequestJsonCfg));
        }

        [Fact]
        public async Task JobGetATDData_RunsUpdateSqlForEachReturnedItem_AndLogsNoPassword()
        {
            File.WriteAllText(RequestJsonCfg, "{\"custname\":\"demo\",\"custpsw\":\"demo123\",\"bslist\":[{\"MBLNO\":\"M1\"}]}");
            Execute("insert into op_seae (MBLNO, VESSEL, VOYAGE) values ('M1', 'SHIP A', '001E'); insert into op_seae (MBLNO, VESSEL, VOYAGE) values ('M2', 'SHIP B', '002W')");
            // Only M1 is in the request file's bslist, and only M1 matches the answer's vessel and
            // voyage (SHIP A, 001E). M1 is expected to get ETA from ETA and ATD from SJLGSJ, while
            // M2 keeps both null.
            Answer("getatddata", new { status = "1", message = new[] { new { YWCM = "SHIP A", CKHC = "001E", ETA = "2026-12-20", SJLGSJ = "2026-12-10 18:30" } } });
            MemoryAppender logged = new MemoryAppender();
            // A MemoryAppender on the log4net repository of JobGetATDData's assembly captures the
            // messages; the expected line has custpsw replaced by asterisks and the rest of the
            // request JSON unchanged.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(JobGetATDData).Assembly), logged);
            await RunJob("JobGetATDData");
            Assert.Contains(logged.GetEvents(), e => e.RenderedMessage == "请求JSON：{\"custname\":\"demo\",\"custpsw\":\"******\",\"bslist\":[{\"MBLNO\":\"M1\"}]}");
            Assert.Equal("M1", (string)Posted("getatddata")["bslist"][0]["MBLNO"]);
            DataTable rows = Query("select MBLNO, ETA, ATD from op_seae order by MBLNO");
            Assert.Equal(new object[] { "M1", "2026-12-20", "2026-12-10 18:30" }, rows.Rows[0].ItemArray);
            Assert.Equal(new object[] { "M2", System.DBNull.Value, System.DBNull.Value }, rows.Rows[1].ItemArray);
        }

        [Fact]
        public async Task JobSendAccount_PostsAccountJsonAsGiven()
        {
            string accountJson = null;
            // The callback reads AccountJson from the map RunJob hands it; the posted bslist must
            // equal that string parsed as JSON, with the password under psw.
            await RunJob("JobSendAccount", map => accountJson = map.GetString("AccountJson"));
            JObject posted = Posted("sendaccount");
            Assert.Equal("demo", (string)posted["custname"]);
            Assert.Equal("demo123", (string)posted["psw"]);
            Assert.Equal(JToken.Parse(accountJson), posted["bslist"]);
        }

        [Fact]
        public async Task JobSendRequest_PostsTheQueryRowsWithPsw()
        {
            // M2 has no BSNO, so the expected array keeps BSNO as an explicit null instead of
            // leaving the property out.
            Execute("insert into op_seae (MBLNO, BSNO) values ('M1', 'B1'); insert into op_seae (MBLNO) values ('M2')");
            await RunJob("JobSendRequest");
            JObject posted = Posted("sendrequest");
            Assert.Equal("demo", (string)posted["custname"]);
            Assert.Equal("demo123", (string)posted["psw"]);
            Assert.Equal(JArray.Parse("[{\"MBLNO\":\"M1\",\"BSNO\":\"B1\"},{\"MBLNO\":\"M2\",\"BSNO\":null}]"), posted["bslist"]);
        }

        [Fact]
        public async Task JobXmcSend_PostsTheQueryRowsWithCustpsw()
        {
            // This job is expected to post the password under custpsw, unlike JobSendRequest and
            // JobSendAccount, which use psw.
            Execute("insert into op_seae (MBLNO) values ('M1')");
            await RunJob("JobXmcSend");
            JObject posted = Posted("xmcsend");
            Assert.Equal("demo", (string)posted["custname"]);
            Assert.Equal("demo123", (string)posted["custpsw"]);
            Assert.Equal(JArray.Parse("[{\"MBLNO\":\"M1\"}]"), posted["bslist"]);
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public async Task JobXmcGet_StoresATaskAndItsFeesForTheBill_WhateverTheDecimalSeparator(string culture)
        {
            // Runs under en-US and again under de-DE, which uses a comma as the decimal separator.
            // 25.5 and 7.1 must still be stored as "25.5" and "7.1", so neither may pass through
            // current-culture formatting or parsing.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            // Seeds one op_seae row for M1, USD with GID 1, and a rate 7.1 for currency 1 with a
            // start and end time. The fee row below expects 汇率 from this rate and 客户名称 from
            // FORWARDER.
            Execute("insert into op_seae (BSNO, MBLNO, ETD, FORWARDER, CORPID, OP) values ('B1', 'M1', '2026-12-10', '货代A', 'C1', 'op1');" +
                "insert into code_currency (GID, CODENAME) values ('1', 'USD');" +
                "insert into currency_exchange (CURRENCYID, VALUE, STARTTIME, ENDTIME) values ('1', '7.1', '2026-12-01', '2027-01-01')");
            Answer("xmcget", new { Fees = new[] { new { MBLNO = "M1", NAME = "码头操作费", MONEY = "25.5", CURRENCY = "USD", SWFPHAO = "FP1" } } });
            await RunJob("JobXmcGet");
            DataTable task = Query("select TASKNO, TASKTITLE, BSNO, CORPID, OP from op_task where MBLNO='M1' and TASKTYPE='外运账单' and TASKSOURCE='NET' and CREATEUSER='SYSTEM'");
            // The task title is 应付费用参考_ plus the MBLNO, and the fee row links back through
            // reportid, which is expected to equal the task's TASKNO. 结算单位 is expected to be the
            // fixed value 场站, and Assert.Single allows exactly one fee row.
            Assert.Equal(new object[] { "应付费用参考_M1", "B1", "C1", "op1" }, new[] { task.Rows[0][1], task.Rows[0][2], task.Rows[0][3], task.Rows[0][4] });
            DataTable fees = Query("select reportid, 费用名称, 结算单位, 客户名称, 金额, 币别, 汇率, 提单号, 发票号码 from t_ch_fee_edi");
            Assert.Equal(new object[] { task.Rows[0][0], "码头操作费", "场站", "货代A", "25.5", "USD", "7.1", "M1", "FP1" }, fees.Rows[0].ItemArray);
            Assert.Single(fees.Rows);
        }
    }
}
