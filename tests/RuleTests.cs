/*
 * Runs one job at a time against a fresh database and canned web answers, then checks the rows
 * that job leaves behind. Each test seeds rows with Execute or the Bill and Currency helpers, sets
 * the web reply with Answer, runs the job through RunJob and reads results back with Query. Some
 * tests run the same job twice to see what a repeat run keeps and what it replaces.
 */
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace JobReqWebData.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RuleTests : StandInEnvironment
    {
        [Fact]
        public async Task JobGetData_ASecondRunReplacesRowsByKey_AndAMissingListRollsTheBatchBack()
        {
            // Two runs return different weights for the same XiangHao, and the test expects one
            // row holding 13000, so a repeat run overwrites by key instead of adding a row.
            Answer("getdata", JobTests.GetDataAnswer("12000"));
            await RunJob("JobGetData");
            Answer("getdata", JobTests.GetDataAnswer("13000"));
            await RunJob("JobGetData");
            Assert.Equal("13000", Query("select HuoZhong from PYChangZhanXiangHaoData where XiangHao='TGHU1'").Rows[0][0]);
            Assert.Single(Query("select * from PYChangZhanXiangHaoData").Rows);

            // A reply without the withYgt list must roll the whole run back, so the weight stays
            // at 13000 instead of becoming 14000.
            Answer("getdata", JobTests.GetDataAnswer("14000", withYgt: false));
            await RunJob("JobGetData");
            Assert.Equal("13000", Query("select HuoZhong from PYChangZhanXiangHaoData where XiangHao='TGHU1'").Rows[0][0]);
        }

        [Theory]
        [InlineData("JobSendATDRequest", "sendatdrequest")]
        [InlineData("JobSendRequest", "sendrequest")]
        [InlineData("JobXmcSend", "xmcsend")]
        public async Task SendJobsPostNothingWhenQuerySqlFindsNoRows(string job, string path)
        {
            // Deleting the config first shows that a run finding no rows stops before it posts
            // anything or writes requestjson.cfg.
            File.Delete(RequestJsonCfg);
            await RunJob(job);
            Assert.Null(Posted(path));
            Assert.False(File.Exists(RequestJsonCfg));
        }

        [Fact]
        public async Task JobGetATDData_ChangesNothingUnlessStatusIs1()
        {
            File.WriteAllText(RequestJsonCfg, "{\"custname\":\"demo\",\"custpsw\":\"demo123\",\"bslist\":[]}");
            Execute("insert into op_seae (MBLNO, VESSEL, VOYAGE, ETA) values ('M1', 'SHIP A', '001E', '2026-12-15')");
            // The vessel and voyage match the seeded bill, so only status "0" keeps ETA at its
            // seeded value.
            Answer("getatddata", new { status = "0", message = new[] { new { YWCM = "SHIP A", CKHC = "001E", ETA = "2026-12-20" } } });
            await RunJob("JobGetATDData");
            Assert.Equal("2026-12-15", Query("select ETA from op_seae").Rows[0][0]);
        }

        /// <summary>
        /// Gives the fee tests a bill and an ETD for the rate lookup. BSNO is the MBLNO prefixed
        /// with B-.
        /// </summary>
        private void Bill(string mblno, string etd)
        {
            Execute($"insert into op_seae (BSNO, MBLNO, ETD, FORWARDER) values ('B-{mblno}', '{mblno}', '{etd}', '货代A')");
        }

        private void Currency(string gid, string codename, params string[] rates)
        {
            Execute($"insert into code_currency (GID, CODENAME) values ('{gid}', '{codename}')");
            // Rates come as triples of value, start and end, so the count must be a multiple of
            // three. With no rates the currency gets no range at all.
            for (int i = 0; i < rates.Length; i += 3)
            {
                Execute($"insert into currency_exchange (CURRENCYID, VALUE, STARTTIME, ENDTIME) values ('{gid}', '{rates[i]}', '{rates[i + 1]}', '{rates[i + 2]}')");
            }
        }

        private static object Fee(string mblno, string name, string money, string currency)
        {
            return new { MBLNO = mblno, NAME = name, MONEY = money, CURRENCY = currency };
        }

        [Fact]
        public async Task JobXmcGet_TheSameFeesLeaveTheTaskAlone_AChangedAmountReplacesIt()
        {
            Bill("M1", "2026-12-10");
            Currency("1", "RMB", "1", "2026-01-01", "2027-01-01");
            Answer("xmcget", new { Fees = new[] { Fee("M1", "港建费", "100", "CNY"), Fee("M1", "操作费", "50", "CNY") } });
            await RunJob("JobXmcGet");
            object taskNo = Query("select TASKNO from op_task").Rows[0][0];
            await RunJob("JobXmcGet");
            // Identical fees on a second run keep the same task and its two fee rows.
            Assert.Equal(taskNo, Query("select TASKNO from op_task").Rows[0][0]);
            Assert.Equal(2, Query("select * from t_ch_fee_edi where reportid in (select TASKNO from op_task)").Rows.Count);

            Answer("xmcget", new { Fees = new[] { Fee("M1", "港建费", "120", "CNY"), Fee("M1", "操作费", "50", "CNY") } });
            await RunJob("JobXmcGet");
            DataTable task = Query("select TASKNO from op_task");
            Assert.Single(task.Rows);
            // One changed amount makes the job drop the old task and its fees and write a new one,
            // leaving one task with a new number and two fee rows.
            Assert.NotEqual(taskNo, task.Rows[0][0]);
            DataTable fees = Query("select reportid, 金额 from t_ch_fee_edi where 费用名称='港建费'");
            Assert.Equal(new[] { task.Rows[0][0], "120" }, fees.Rows[0].ItemArray);
            Assert.Equal(2, Query("select * from t_ch_fee_edi").Rows.Count);
        }

        [Fact]
        public async Task JobXmcGet_TheRateIsTheOneValidAtTheBillsEtd_FromItsFirstDay_ElseTheLatest_ElseOne()
        {
            Bill("M1", "2026-06-01");
            // The ETD is the day one USD range ends and the next begins, and the test expects 7.2,
            // so a range counts from its first day. Both EUR ranges end earlier, so the latest
            // one, 8.1, applies. JPY has no range, so it falls back to 1.
            Currency("1", "USD", "7.0", "2026-01-01", "2026-06-01", "7.2", "2026-06-01", "2026-07-01", "7.3", "2026-07-01", "2026-08-01");
            Currency("2", "EUR", "7.9", "2025-01-01", "2025-06-01", "8.1", "2025-06-01", "2025-12-31");
            Currency("3", "JPY");
            Answer("xmcget", new { Fees = new[] { Fee("M1", "美元费", "10", "USD"), Fee("M1", "欧元费", "10", "EUR"), Fee("M1", "日元费", "10", "JPY") } });
            await RunJob("JobXmcGet");
            DataTable fees = Query("select 币别, 汇率 from t_ch_fee_edi order by 币别");
            Assert.Equal(new object[] { "EUR", "8.1" }, fees.Rows[0].ItemArray);
            Assert.Equal(new object[] { "JPY", "1" }, fees.Rows[1].ItemArray);
            Assert.Equal(new object[] { "USD", "7.2" }, fees.Rows[2].ItemArray);
        }

        [Fact]
        public async Task JobXmcGet_CnyIsLookedUpAsRmb_AndAnEmptyAmountCountsAsZero()
        {
            Bill("M1", "2026-12-10");
            Currency("1", "RMB", "1", "2026-01-01", "2027-01-01");
            Answer("xmcget", new { Fees = new[] { Fee("M1", "港建费", "", "CNY") } });
            await RunJob("JobXmcGet");
            // CNY is stored as RMB with RMB's rate of 1, and the empty amount becomes 0 in both 单价
            // and 金额.
            Assert.Equal(new object[] { "RMB", "1", "0", "0" }, Query("select 币别, 汇率, 单价, 金额 from t_ch_fee_edi").Rows[0].ItemArray);
        }

        [Fact]
        public async Task JobXmcGet_AFeeInACurrencyNotInCodeCurrencyMakesTheJobWriteNothing()
        {
            Bill("M1", "2026-12-10");
            Bill("M2", "2026-12-10");
            Currency("1", "RMB", "1", "2026-01-01", "2027-01-01");
            // GBP has no code_currency row, and that must stop the whole job, so even M1's valid
            // CNY fee is not written.
            Answer("xmcget", new { Fees = new[] { Fee("M1", "港建费", "100", "CNY"), Fee("M2", "操作费", "10", "GBP") } });
            await RunJob("JobXmcGet");
            Assert.Empty(Query("select * from op_task").Rows);
            Assert.Empty(Query("select * from t_ch_fee_edi").Rows);
        }
    }
}
