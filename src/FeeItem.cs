/*
 * Holds incoming fee rows for bills of lading, keyed by MBLNO, and turns them into SQL statements
 * that replace the stored fee records for each bill whose fees changed. The caller sets Fees and
 * connStr, then calls SaveToOpTask_SQL. That method groups the fees by bill and reads the stored
 * fees back through op_task and t_ch_fee_edi. When a bill differs, it emits deletes, one op_task
 * insert, and one fee insert per item, with an exchange rate picked by the bill's ETD. Every
 * database read opens its own SqlConnection from connStr, and the returned statements are not
 * executed here. The smaller classes carry currency codes, dated exchange-rate rows and the
 * per-currency rate chosen for one date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;


namespace JobReqWebData
{
    /// <summary>
    /// One fee line kept entirely as text; money parses the amount and CURRENCY rewrites CNY on
    /// read.
    /// </summary>
    public class FeeItem
    {
        /// <summary>
        /// Backing fields start as String.Empty, so getters return empty text rather than null
        /// unless a caller assigns null.
        /// </summary>
        private string _MBLNO = String.Empty;
        private string _NAME = String.Empty;
        private string _MONEY = String.Empty;
        private string _CURRENCY = String.Empty;
        private string _KJDATE = String.Empty;
        private string _JFSTATUS = String.Empty;
        private string _QRBZ = String.Empty;
        private string _YYFPHAO = String.Empty;
        private string _YYFPDATE = String.Empty;
        private string _SWFPHAO = String.Empty;
        private string _BEIZHU = String.Empty;


        public string MBLNO { get { return _MBLNO; } set { this._MBLNO = value; } }
        public string NAME { get { return _NAME; } set { this._NAME = value; } }
        public string MONEY { get { return _MONEY; } set { this._MONEY = value; } }
        /// <summary>
        /// Unlike the other properties, ETD has no initialiser and stays null unless the
        /// constructor sets it.
        /// </summary>
        public string ETD { get; set; }
        /// <summary>
        /// Empty or whitespace amounts read as 0. Other text is read with the invariant culture
        /// ("12.50"), as the service sends it and getFeeInsert stores it, and throws
        /// FormatException when unparsable.
        /// </summary>
        public decimal money
        {
            get
            {
                if (String.IsNullOrWhiteSpace(_MONEY))
                {
                    return Convert.ToDecimal("0");
                }
                else
                {
                    return Convert.ToDecimal(_MONEY, CultureInfo.InvariantCulture);
                }
            }
        }
        public string CURRENCY
        {
            get
            {
                // Exact, case-sensitive match: a stored "CNY" reads back as "RMB", and that mapped
                // value is both written to 币别 and matched against rate rows in getFeeInsertList,
                // so a CNY fee needs a code_currency row named RMB.
                if (_CURRENCY == "CNY")
                {
                    return "RMB";
                }
                else
                {
                    return _CURRENCY;
                }
            }
            set { this._CURRENCY = value; }
        }

        public string KJDATE { get { return _KJDATE; } set { this._KJDATE = value; } }
        public string JFSTATUS { get { return _JFSTATUS; } set { this._JFSTATUS = value; } }
        public string QRBZ { get { return _QRBZ; } set { this._QRBZ = value; } }
        public string YYFPHAO { get { return _YYFPHAO; } set { this._YYFPHAO = value; } }
        public string YYFPDATE { get { return _YYFPDATE; } set { this._YYFPDATE = value; } }
        public string SWFPHAO { get { return _SWFPHAO; } set { this._SWFPHAO = value; } }
        public string BEIZHU { get { return _BEIZHU; } set { this._BEIZHU = value; } }


        /// <summary>
        /// Only these four values are set; CURRENCY, SWFPHAO and the rest stay empty, which is all
        /// that fees read back from the database carry.
        /// </summary>
        public FeeItem(string MBLNO, string NAME, string MONEY, string ETD)
        {
            this.MBLNO = MBLNO;
            this.NAME = NAME;
            this.MONEY = MONEY;
            this.ETD = ETD;
        }

    }

    /// <summary>
    /// Callers must assign Fees and connStr before SaveToOpTask_SQL, which reads both.
    /// </summary>
    public class XMC_FEE_List
    {
        /// <summary>
        /// May hold several fees per MBLNO; a null list makes getMBLNOStringList, and so
        /// SaveToOpTask_SQL, throw NullReferenceException.
        /// </summary>
        public List<FeeItem> Fees;
        public string connStr
        {
            get;
            set;
        }

        /// <summary>
        /// Doubling single quotes keeps the value inside one '...' T-SQL literal, e.g. A'B becomes
        /// A''B; null becomes empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? String.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取mblnolist,'mblno1','mblno2'，，，
        /// </summary>
        /// <returns></returns>
        private string getMBLNOList()
        {
            // Builds the body of an IN (...) list from distinct bills, deduplicated by searching
            // for the quoted form, e.g. fees for A, B, A give 'A','B'; a null Fees gives empty
            // text.
            string mblnolist = "";
            if (Fees != null)
            {
                foreach (FeeItem c in Fees)
                {
                    if (mblnolist.IndexOf("'" + EscapeSql(c.MBLNO) + "'") < 0)
                    {
                        if (mblnolist != "")
                        {
                            mblnolist += ",";
                        }
                        mblnolist += "'" + EscapeSql(c.MBLNO) + "'";
                    }
                }
            }
            return mblnolist;
        }

        private List<string> getMBLNOStringList()
        {
            // Distinct MBLNOs in first-seen order, compared exactly; IndexOf handles a null MBLNO,
            // which then appears once.
            List<string> result = new List<string>();

            foreach (FeeItem c in Fees)
            {
                if (result.IndexOf(c.MBLNO) < 0)
                {
                    result.Add(c.MBLNO);
                }
            }
            return result;
        }

        private string getMBLNOListstr(List<string> TaskList)
        {
            // Same quoted list as getMBLNOList but skipping bills already in TaskList, e.g. fees
            // A, B, C with TaskList [B] give 'A','C'.
            string mblnolist = "";

            foreach (FeeItem c in Fees)
            {
                if (TaskList.IndexOf(c.MBLNO) < 0 && mblnolist.IndexOf("'" + EscapeSql(c.MBLNO) + "'") < 0)
                {
                    if (mblnolist != "")
                    {
                        mblnolist += ",";
                    }
                    mblnolist += "'" + EscapeSql(c.MBLNO) + "'";
                }
            }
            return mblnolist;
        }

        /// <summary>
        /// 获取一个提单的费用列表
        /// </summary>
        /// <param name="mblno"></param>
        /// <returns></returns>
        private List<FeeItem> getMblnoFeeList(string mblno)
        {
            // Fees of one bill in their original order; a null Fees yields an empty list.
            List<FeeItem> FeeList = new List<FeeItem>();
            if (Fees != null)
            {
                foreach (FeeItem c in Fees)
                {
                    if (mblno == c.MBLNO)
                    {
                        FeeList.Add(c);
                    }
                }
            }
            return FeeList;
        }

        private List<string> getFeeInsertList(List<FeeItem> feelist, List<Rate> ratelist)
        {
            List<string> strlist = new List<string>();
            foreach (FeeItem fee in feelist)
            {
                // First throws InvalidOperationException when no Rate has the fee's mapped
                // currency, e.g. an empty CURRENCY, a code missing from code_currency, or an empty
                // ratelist from getRate.
                Rate r = ratelist.Where(t => t.CURRENCY == fee.CURRENCY).First();
                decimal rate = r.RATE;
                strlist.Add(getFeeInsert(fee, rate));
            }
            return strlist;
        }

        private string getFeeInsert(FeeItem fee, decimal rate)
        {
            // Invariant formatting keeps '.' as the separator, so the amount stays a single SQL
            // numeric literal, e.g. 12.5, not 12,5.
            string amount = fee.money.ToString(CultureInfo.InvariantCulture);
            // reportid receives op_task.taskno; that link is what the deletes in SaveToOpTask_SQL
            // and getLocalTaskFeeList use to find these rows. The amount goes to both 单价 and 金额
            // with quantity 1.
            string sqlInsert = " insert into t_ch_fee_edi " +
                " (reportid,类型,费用状态,编号,费用名称,结算单位,客户名称,标准,单价,数量,金额,币别,汇率,录入日期,提单号,发票号码)";
            // Inserts nothing when no task matches the bill, so it must run after the op_task
            // insert in the same batch. The rate is written with the invariant culture too.
            string sql = " select top 1 taskno,'付','录入状态',bsno,'" + EscapeSql(fee.NAME) + "','场站',(select forwarder from op_seae where bsno = op_task.bsno)yard,'单票'," + amount + ",1," + amount + ",'" + EscapeSql(fee.CURRENCY) + "'," + rate.ToString(CultureInfo.InvariantCulture) + ",getdate(),mblno,'" + EscapeSql(fee.SWFPHAO) + "' from op_task where mblno = '" + EscapeSql(fee.MBLNO) + "' and TASKTYPE='外运账单' and TASKSOURCE='NET' and CREATEUSER='SYSTEM' ";
            sqlInsert = sqlInsert + sql;
            return sqlInsert;
        }

        /// <summary>
        /// 生成op_task的sqllist
        /// </summary>
        /// <returns></returns>
        public List<string> SaveToOpTask_SQL()
        {
            // Returns statements only; the caller must run them in list order, because each bill's
            // deletes, task insert and fee inserts depend on one another.
            List<string> sqllist = new List<string>();

            List<string> MBLNOAllList = getMBLNOStringList();

            // Currencies and all rate rows are read once and reused for every bill.
            List<code_currencyMC> currencylist = getCurrency();

            List<currency_exchangeMC> rateAll = getAllRate();


            foreach (string mblno in MBLNOAllList)
            {
                // Stored fees come from every task of this type on the bill, whereas the deletes
                // below are also limited by TASKSOURCE and CREATEUSER.
                List<FeeItem> localfeelist = getLocalTaskFeeList(mblno);
                List<FeeItem> newfeelist = getFeeList_MBLNO(Fees, mblno);

                bool delflag = false;
                // Different counts mean a rewrite without comparing items, e.g. 2 stored against 3
                // incoming; a bill with no stored fees is always written when it has incoming
                // ones.
                if (localfeelist.Count() != newfeelist.Count())
                {
                    delflag = true;
                }

                if (!delflag)
                {

                    // With equal counts, every incoming fee must find its own stored fee with the
                    // same name and amount; a matched stored fee is used up, so {A,A} against
                    // {A,B} counts as a change.
                    foreach (FeeItem newfee in newfeelist)
                    {
                        delflag = true;
                        foreach (FeeItem localfee in localfeelist)
                        {
                            // Amounts compare as decimals, so "12.5" and "12.50" match.
                            if ((newfee.NAME == localfee.NAME) && (newfee.money == localfee.money))
                            {
                                delflag = false;
                                // Removing from the list being enumerated is only possible because
                                // break leaves the loop immediately afterwards.
                                localfeelist.Remove(localfee);
                                break;
                            }
                        }
                        // The first incoming fee without a partner already decides that the bill
                        // is rewritten.
                        if (delflag)
                        {
                            break;
                        }
                    }
                }
                if (delflag)
                {                    
                    // Limits the deletes to tasks of this type, source and creator on the bill,
                    // leaving its other op_task rows in place.
                    string delsqlcondition = "TASKTYPE='外运账单' and TASKSOURCE='NET' and CREATEUSER='SYSTEM' and MBLNO='" + EscapeSql(mblno) + "'";
                    // Fee rows go first because their subquery finds them through the op_task rows
                    // that the next statement removes.
                    sqllist.Add("delete from t_ch_fee_edi where reportid in(select taskno from op_task where " + delsqlcondition + ")");
                    sqllist.Add("delete from op_task where " + delsqlcondition);

                    // Inserts one task per op_seae row with this MBLNO, each with new GID and
                    // TASKNO values. With no such row, no task is created and the later fee
                    // inserts add nothing; with several rows, the fee inserts' top 1 attaches the
                    // fees to only one of the tasks.
                    sqllist.Add("insert into op_task (GID,TASKNO,TASKTYPE,TASKSOURCE,TASKSTATUS,TASKTITLE,CREATETIME,CREATEUSER,CREATER,MBLNO,BSNO,TASKBEGINDATE,CORPID,OP) select newid(),newid(),'外运账单','NET','未完成','应付费用参考_' + MBLNO,getdate(),'SYSTEM','SYSTEM',MBLNO,BSNO,getdate(),corpid,OP from op_seae where MBLNO = '" + EscapeSql(mblno) + "' ");

                    // Indexing [0] throws ArgumentOutOfRangeException when op_seae has no row for
                    // the bill. Convert.ToDateTime parses the ETD text with the current culture,
                    // and empty text from a NULL ETD throws FormatException.
                    FeeItem m = getMBLNOETD(mblno)[0];
                    List<Rate> ratelist = getRate(currencylist, rateAll, Convert.ToDateTime(m.ETD));

                    List<string> ilist = getFeeInsertList(newfeelist, ratelist);

                    // Fee inserts are queued after the op_task insert they select from.
                    foreach (string ffsql in ilist)
                    {
                        sqllist.Add(ffsql);
                    }
                }
            }
            return sqllist;
        }



        #region 读取op_task数据返回对象
        /// <summary>
        /// op_task原先保存的账单数据
        /// </summary>

        private List<string> GetTASKLIST()
        {
            List<string> TaskList = new List<string>();
            // Values are spliced in as escaped literals; one entry is returned per matching task
            // row, so a bill can appear more than once.
            string sql = "select MBLNO from op_task where TASKTYPE='外运账单' and MBLNO in (" +
                 getMBLNOList() + ")";
            SqlConnection conn1 = new SqlConnection(connStr);
            SqlDataAdapter sda1 = new SqlDataAdapter(sql, conn1);
            DataTable ds1 = new DataTable();
            sda1.Fill(ds1);
            if (ds1.Rows.Count > 0)
            {
                foreach (DataRow drr in ds1.Rows)
                {
                    TaskList.Add(drr["MBLNO"].ToString());
                }
            }
            return TaskList;
        }

        /// <summary>
        /// 本地数据的费用列表
        /// </summary>
        /// <param name="mblno"></param>
        /// <returns></returns>
        private List<FeeItem> getLocalTaskFeeList(string mblno)
        {
            List<FeeItem> FeeList = new List<FeeItem>();
            // @mblno appears twice but is one parameter; ETD comes from the first op_seae row for
            // the bill.
            string sql = "select 提单号 MBLNO,费用名称 NAME,金额 [MONEY],(select top 1 etd from op_seae where mblno=@mblno)ETD from t_ch_fee_edi where reportid in(select taskno from op_task where tasktype='外运账单' and mblno =@mblno)";
            SqlConnection conn1 = new SqlConnection(connStr);
            SqlDataAdapter sda1 = new SqlDataAdapter(sql, conn1);
            // A null bill is sent as empty text, so the parameter always carries a value.
            sda1.SelectCommand.Parameters.AddWithValue("@mblno", mblno ?? String.Empty);
            DataTable ds1 = new DataTable();
            sda1.Fill(ds1);
            if (ds1.Rows.Count > 0)
            {
                foreach (DataRow drr in ds1.Rows)
                {
                    FeeItem TaskFee = new FeeItem(drr["MBLNO"].ToString(), drr["NAME"].ToString(), drr["MONEY"].ToString(), drr["ETD"].ToString());
                    FeeList.Add(TaskFee);
                }
            }
            return FeeList;
        }

        private List<FeeItem> getMBLNOETD(string mblno)
        {
            List<FeeItem> FeeList = new List<FeeItem>();
            string sql = "select MBLNO,ETD from op_seae where mblno =@mblno";
            SqlConnection conn1 = new SqlConnection(connStr);
            SqlDataAdapter sda1 = new SqlDataAdapter(sql, conn1);
            sda1.SelectCommand.Parameters.AddWithValue("@mblno", mblno ?? String.Empty);
            DataTable ds1 = new DataTable();
            sda1.Fill(ds1);
            if (ds1.Rows.Count > 0)
            {
                foreach (DataRow drr in ds1.Rows)
                {
                    // Used only to carry ETD: one item per op_seae row, with an empty NAME and
                    // MONEY "0".
                    FeeItem TaskFee = new FeeItem(drr["MBLNO"].ToString(), String.Empty, "0", drr["ETD"].ToString());
                    FeeList.Add(TaskFee);
                }
            }
            return FeeList;
        }

        private List<code_currencyMC> getCurrency()
        {
            List<code_currencyMC> currencylist = new List<code_currencyMC>();
            string sql = "select * from code_currency";
            SqlConnection conn1 = new SqlConnection(connStr);
            SqlDataAdapter sda1 = new SqlDataAdapter(sql, conn1);
            DataTable ds1 = new DataTable();
            sda1.Fill(ds1);
            if (ds1.Rows.Count > 0)
            {
                foreach (DataRow drr in ds1.Rows)
                {
                    // Only CODENAME is kept; getRate yields one Rate per code in this list.
                    code_currencyMC c = new code_currencyMC(drr["CODENAME"].ToString());
                    currencylist.Add(c);
                }
            }
            return currencylist;
        }

        private List<currency_exchangeMC> getAllRate()
        {
            List<currency_exchangeMC> ratelist = new List<currency_exchangeMC>();
            // CURRENCY is resolved from code_currency through CURRENCYID; a DBNull VALUE makes
            // Convert.ToDecimal throw InvalidCastException, and a NULL start or end time becomes
            // empty text that Convert.ToDateTime rejects.
            string sql = "select (select codename from code_currency where gid=CURRENCYID) CURRENCY,* from currency_exchange";
            SqlConnection conn1 = new SqlConnection(connStr);
            SqlDataAdapter sda1 = new SqlDataAdapter(sql, conn1);
            DataTable ds1 = new DataTable();
            sda1.Fill(ds1);
            if (ds1.Rows.Count > 0)
            {
                foreach (DataRow drr in ds1.Rows)
                {
                    currency_exchangeMC c = new currency_exchangeMC();
                    c.CURRENCY = drr["CURRENCY"].ToString();
                    c.VALUE = Convert.ToDecimal(drr["VALUE"], CultureInfo.InvariantCulture);
                    c.STARTTIME = Convert.ToDateTime(drr["STARTTIME"].ToString());
                    c.ENDTIME = Convert.ToDateTime(drr["ENDTIME"].ToString());

                    ratelist.Add(c);
                }
            }
            return ratelist;
        }
        #endregion

        #region 获取计算对象List

        /// <summary>
        /// 根据汇率日期，设置汇率
        /// </summary>
        /// <param name="currencylist"></param>
        /// <param name="ratelist"></param>
        /// <returns></returns>
        private List<Rate> getRate(List<code_currencyMC> currencylist, List<currency_exchangeMC> ratelist, DateTime ETD)
        {
            List<Rate> rateonday = new List<Rate>();
            // An empty currency or rate list returns no rates, so getFeeInsertList then throws for
            // every fee.
            if (currencylist.Count == 0)
            {
                return rateonday;
            }
            if (ratelist.Count == 0)
            {
                return rateonday;
            }
            foreach (code_currencyMC currency in currencylist)
            {
                // The window includes its start and excludes its end: with rows [t1,t2) at 7.1 and
                // [t2,t3) at 7.2, an ETD equal to t2 picks 7.2.
                currency_exchangeMC ce = ratelist.FirstOrDefault(t => t.CURRENCY == currency.CODENAME && t.STARTTIME <= ETD && t.ENDTIME > ETD);
                if (ce == null)
                {
                    // With no covering window, the row with the latest STARTTIME for the currency
                    // is used, e.g. an ETD after t3 still picks 7.2.
                    ce = ratelist.FirstOrDefault(t => t.CURRENCY == currency.CODENAME && t.STARTTIME == ratelist.Where(c => c.CURRENCY == t.CURRENCY).Max(c => c.STARTTIME));
                }
                if (ce == null)
                {
                    // A currency with no rate rows at all gets a rate of 1.
                    ce = new currency_exchangeMC();
                    ce.CURRENCY = currency.CODENAME;
                    ce.VALUE = Decimal.One;
                }
                Rate r = new Rate(ce);
                rateonday.Add(r);
            }
            return rateonday;
        }

        /// <summary>
        /// 获取外运全部费用中某一票的全部费用项目List
        /// </summary>
        /// <param name="feelist"></param>
        /// <param name="mblno"></param>
        /// <returns></returns>
        private List<FeeItem> getFeeList_MBLNO(List<FeeItem> feelist, string mblno)
        {
            // Same filter as getMblnoFeeList but over a passed list; a null list yields an empty
            // one.
            List<FeeItem> newlist = new List<FeeItem>();
            if (feelist != null)
            {
                foreach (FeeItem fee in feelist)
                {
                    if (fee.MBLNO == mblno)
                    {
                        newlist.Add(fee);
                    }
                }
            }
            return newlist;
        }

        private List<string> getmblnolistinFeeList(List<FeeItem> feelist)
        {
            // Distinct MBLNOs of the passed list in first-seen order; a null list yields an empty
            // one.
            List<string> mblnolist = new List<string>();
            if (feelist != null)
            {
                foreach (FeeItem fee in feelist)
                {
                    if (mblnolist.IndexOf(fee.MBLNO) < 0)
                    {
                        mblnolist.Add(fee.MBLNO);
                    }
                }
            }
            return mblnolist;
        }
        #endregion


    }
    /// <summary>
    /// 币种表
    /// </summary>
    public class code_currencyMC
    {
        /// <summary>
        /// Compared exactly with currency_exchangeMC.CURRENCY in getRate, and through Rate with the
        /// mapped FeeItem.CURRENCY.
        /// </summary>
        public string CODENAME { get; set; }

        public code_currencyMC(string codename)
        {
            this.CODENAME = codename;
        }
    }
    /// <summary>
    /// 汇率表
    /// </summary>
    public class currency_exchangeMC
    {
        /// <summary>
        /// getAllRate fills only CURRENCY, VALUE, STARTTIME and ENDTIME; GID and CURRENCYID stay
        /// null.
        /// </summary>
        public string GID { get; set; }
        public string CURRENCYID { get; set; }
        public string CURRENCY { get; set; }
        public decimal VALUE { get; set; }
        /// <summary>
        /// STARTTIME and ENDTIME form a half-open window in getRate; the fallback row getRate
        /// builds leaves both at DateTime.MinValue.
        /// </summary>
        public DateTime STARTTIME { get; set; }
        public DateTime ENDTIME { get; set; }
    }

    /// <summary>
    /// The rate chosen for one currency on one date; RATE is written into the 汇率 column.
    /// </summary>
    public class Rate
    {
        public string CURRENCY { get; set; }
        public decimal RATE { get; set; }

        public Rate(currency_exchangeMC ce)
        {
            this.CURRENCY = ce.CURRENCY;
            this.RATE = ce.VALUE;
        }
    }
}
