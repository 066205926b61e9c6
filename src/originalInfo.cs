namespace JobReqWebData
{
    /// <summary>
    /// Plain data record for one bill of lading's cargo details; bno is documented as the key and
    /// fbno links to customsRelease.fbno. Weights, volume and piece count are strings, so no unit,
    /// range or number check is applied, and empty or non-numeric values pass through unchanged.
    /// Convert them explicitly before doing any arithmetic.
    /// </summary>
    public class originalInfo
    {
        /// <summary>
        /// 海运提单号，主键
        /// </summary>
        public string bno { get; set; }

        /// <summary>
        /// 分提单号
        /// </summary>
        public string fbno { get; set; }

        /// <summary>
        /// 船名中文
        /// </summary>
        public string vesselCN { get; set; }

        /// <summary>
        /// 船名英文
        /// </summary>
        public string vesselEN { get; set; }

        /// <summary>
        /// 航次
        /// </summary>
        public string voyage { get; set; }

        /// <summary>
        /// 集装箱柜号
        /// </summary>
        public string ctnNO { get; set; }

        /// <summary>
        /// 皮重
        /// </summary>
        public string bareWeight { get; set; }

        /// <summary>
        /// 设备尺寸
        /// </summary>
        public string boxSize { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string boxPile { get; set; }

        /// <summary>
        /// 集装箱封志号
        /// </summary>
        public string sealNO { get; set; }

        /// <summary>
        /// 件数
        /// </summary>
        public string quantity { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public string weight { get; set; }

        /// <summary>
        /// 体积
        /// </summary>
        public string volume { get; set; }
    }
}
