/*
 * Runs the goods-issue query for one work order and returns its rows as a dataset holding a YARNDN
 * table. BuildGBBEW is the entry point: it wraps GetRawData with status messages and turns any
 * failure into a logged error and an empty dataset. GetRawData embeds the three order keys into
 * one large SQL text and passes the command to Connect2Proxy. It then renames the first returned
 * table and re-decodes the text columns that carry Chinese characters. OracleDB must be set before
 * a query runs, since the command is created from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using ReflectionStudio.Core.Events;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.OracleClient;
using System.IO.Packaging;
using System.Xml.Serialization;
using ReflectionStudio.Core.Database;


namespace WPFExcelReport
{
    public class YARNDNData : BaseFunction
    {
        /// <summary>
        /// Parameterless form used by the window, which then assigns OracleDB and proxy itself.
        /// </summary>
        public YARNDNData() { }

        /// <summary>
        /// Form used for report output; the dictionary goes to the base class.
        /// </summary>
        public YARNDNData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara) { }

        public DataSet GetRawData(DataRow dwABPOS)
        {
            DataSet setResultY = new DataSet();
            DataSet setResultA = new DataSet();



            // Each key is trimmed and every single quote doubled, because the values are placed
            // inside quoted SQL literals below; for example O'1 becomes O''1.
            String FKRS = dwABPOS["FKRS"].ToString().Trim().Replace("'", "''");
            String FLFD = dwABPOS["FLFD"].ToString().Trim().Replace("'", "''");
            String FPOS = dwABPOS["FPOS"].ToString().Trim().Replace("'", "''");

            try
            {
                OracleCommand oraGetData = OracleDB.CreateCommand();

                // Two branches are joined by UNION ALL, both limited to mandant '00', to bookings
                // dated today (GABBUCHDAT equal to SYSDATE as YYYYMMDD) and to the given order
                // keys. The first takes GABBS '21' rows paired with a GABBS '20' row of the same
                // GABJJJJ, GABBELEG and lot whose GABLB starts with 1, taking SPACE from that row.
                // The second takes GABBS '22' rows, takes SPACE from the smallest '61' location
                // values and drops rows caught by the NOT EXISTS test. The outer select sums WEI
                // (GABKG times 0.001) per group and orders by article and spinning lot.
                oraGetData.CommandText =
" select ISSUEDAT,SPACE,SPINNINGLOT,DYELOT,ARTICLE,COLOR,COLORDES,WORDERNO,SORDERNO,  SUPPLIER,SUM(WEI) AS WEI,FACTORY,REQARTICLE,QTY  from (  SELECT distinct A.GABBUCHDAT AS ISSUEDAT,I.GABLO || '-' || I.GABLB || '-' || I.GABLP as SPACE,  A.GABPARTIE AS BATCHNO,D.GPSPPART AS SPINNINGLOT,D.GPFBPART AS DYELOT,  SUBSTR(A.GABART, 1, 5) || '#' || TRIM(GSGARNBEZ)||TRIM(GSHANDLNR) AS ARTICLE,TRIM(A.GABFARBE) AS COLOR,  trim(K.GSCBEZ) AS COLORDES,  B.ABPAUFKRS || '-' || TO_NUMBER(B.ABPAUFLFD) || '-' ||TO_NUMBER(B.ABPAUFPOS) AS WORDERNO,  NVL(DECODE(B.ABPAUFART,'GP','-','VW','-',F.ABAAUFKRS || '-' ||  to_number(F.ABAAUFLFD) || '-' ||to_number(F.ABAAUFPOS)),'-') AS SORDERNO,  TRIM(E.LSNAME1) AS SUPPLIER,A.GABKG * 0.001 AS WEI,DECODE(B.ABPAUFART,'VW',trim(G.LSNAME1),'') AS FACTORY,  TRIM(B.ABPART) || '-' || TRIM(B.ABPFARBE) || '-' ||B.ABPVAR AS REQARTICLE,  '' AS QTY  FROM GABEW A,ABPOS B,(SELECT DISTINCT ABFMANDANT,ABFAUFKRS,  ABFAUFLFD,ABFAUFPOS,ABFLIEFNR FROM ABFOLGE  WHERE TRIM(ABFLIEFNR) IS NOT NULL) C,   GPDAT D,LIEFDAT E,(SELECT A.ABAMANDANT,A.ABAAUFKRS,A.ABAAUFLFD,A.ABAAUFPOS,   A.ABAVKAUFKRS,A.ABAVKAUFLFD,A.ABAVKAUFPOS FROM ABAUFM A  WHERE A.ABAAUFKRS LIKE 'S%') F,GABEW I,GSDAT J,GSCOLOR K,LIEFDAT G  WHERE A.GABMANDANT = D.GPMANDANT AND A.GABPARTIE = D.GPPARTIE  AND A.GABPARTIEKZ = D.GPPARTIEKZ AND A.GABMANDANT = B.ABPMANDANT AND A.GABAUFKRS = B.ABPAUFKRS  AND A.GABAUFLFD = B.ABPAUFLFD AND A.GABAUFPOS = B.ABPAUFPOS AND A.GABMANDANT = C.ABFMANDANT  AND A.GABAUFKRS = C.ABFAUFKRS AND A.GABAUFLFD = C.ABFAUFLFD AND A.GABAUFPOS = C.ABFAUFPOS  AND C.ABFMANDANT = E.LSMANDANT AND C.ABFLIEFNR = E.LSLIEFNR AND A.GABMANDANT = F.ABAMANDANT(+)  AND A.GABAUFKRS = F.ABAVKAUFKRS(+) AND A.GABAUFLFD = F.ABAVKAUFLFD(+) AND A.GABAUFPOS = F.ABAVKAUFPOS(+)  AND A.GABMANDANT = I.GABMANDANT  AND A.GABJJJJ = I.GABJJJJ  AND A.GABBELEG = I.GABBELEG  AND A.GABPARTIE = I.GABPARTIE AND A.GABPARTIEKZ = I.GABPARTIEKZ AND I.GABBS = '20'  AND A.GABMANDANT = J.GSMANDANT AND A.GABART = J.GSART AND A.GABVAR = J.GSVAR  AND A.GABMANDANT = K.GSCMANDANT(+) AND A.GABART = K.GSCART(+) AND A.GABVAR = K.GSCVAR(+)  AND D.GPMANDANT = G.LSMANDANT(+) AND D.GPLIEFNR = G.LSLIEFNR(+) AND A.GABFARBE = K.GSCFARBE(+)  AND A.GABBS = '21' AND A.GABMANDANT = '00' AND I.GABLB LIKE '1%'  AND A.GABBUCHDAT = TO_CHAR(SYSDATE, 'YYYYMMDD')   AND A.GABAUFKRS = '"
+ FKRS + @"' AND A.GABAUFLFD = '" + FLFD + @"' AND A.GABAUFPOS ='" + FPOS + @"'  UNION ALL  SELECT A.GABBUCHDAT AS ISSUEDAT,(select MIN(T.GABLO) FROM GABEW T  WHERE T.GABMANDANT = A.GABMANDANT AND T.GABAUFKRS = A.GABAUFKRS AND T.GABAUFLFD = A.GABAUFLFD AND T.GABAUFPOS = A.GABAUFPOS  AND T.GABPARTIE = A.GABPARTIE AND T.GABBS = '61' AND T.GABLB LIKE '1%' )||'-'||  (select MIN(T.GABLB) FROM GABEW T WHERE T.GABMANDANT = A.GABMANDANT AND T.GABAUFKRS = A.GABAUFKRS  AND T.GABAUFLFD = A.GABAUFLFD AND T.GABAUFPOS = A.GABAUFPOS  AND T.GABPARTIE = A.GABPARTIE AND T.GABBS = '61' AND T.GABLB LIKE '1%' )||'-'||  (select MIN(T.GABLP) FROM GABEW T WHERE T.GABMANDANT = A.GABMANDANT AND T.GABAUFKRS = A.GABAUFKRS  AND T.GABAUFLFD = A.GABAUFLFD AND T.GABAUFPOS = A.GABAUFPOS AND T.GABPARTIE = A.GABPARTIE AND T.GABBS = '61'  AND T.GABLB LIKE '1%' ) as SPACE,A.GABPARTIE AS BATCHNO, D.GPSPPART AS SPINNINGLOT,D.GPFBPART AS DYELOT,  SUBSTR(A.GABART, 1, 5) || '#' || TRIM(GSGARNBEZ)||TRIM(GSHANDLNR) AS ARTICLE,TRIM(A.GABFARBE) AS COLOR,  trim(K.GSCBEZ) AS COLORDES,B.ABPAUFKRS || '-' || TO_NUMBER(B.ABPAUFLFD) || '-' ||TO_NUMBER(B.ABPAUFPOS) AS WORDERNO,  NVL(DECODE(B.ABPAUFART,'GP','-','VW','-',F.ABAAUFKRS || '-' ||  to_number(F.ABAAUFLFD) || '-' ||to_number(F.ABAAUFPOS)),'-') AS SORDERNO,  TRIM(E.LSNAME1) AS SUPPLIER,A.GABKG * 0.001 AS WEI,DECODE(B.ABPAUFART,'VW',trim(G.LSNAME1),'') AS FACTORY,  TRIM(B.ABPART) || '-' || TRIM(B.ABPFARBE) || '-' ||B.ABPVAR AS REQARTICLE,  '' AS QTY  FROM GABEW A,ABPOS B,(SELECT DISTINCT ABFMANDANT,ABFAUFKRS,  ABFAUFLFD,ABFAUFPOS,ABFLIEFNR FROM ABFOLGE  WHERE TRIM(ABFLIEFNR) IS NOT NULL) C,   GPDAT D,LIEFDAT E,(SELECT A.ABAMANDANT,A.ABAAUFKRS,A.ABAAUFLFD,A.ABAAUFPOS,   A.ABAVKAUFKRS,A.ABAVKAUFLFD,A.ABAVKAUFPOS FROM ABAUFM A  WHERE A.ABAAUFKRS LIKE 'S%') F,GSDAT J,GSCOLOR K,LIEFDAT G  WHERE A.GABMANDANT = D.GPMANDANT  AND A.GABPARTIE = D.GPPARTIE AND A.GABPARTIEKZ = D.GPPARTIEKZ  AND A.GABMANDANT = B.ABPMANDANT AND A.GABAUFKRS = B.ABPAUFKRS AND A.GABAUFLFD = B.ABPAUFLFD  AND A.GABAUFPOS = B.ABPAUFPOS AND A.GABMANDANT = C.ABFMANDANT AND A.GABAUFKRS = C.ABFAUFKRS  AND A.GABAUFLFD = C.ABFAUFLFD AND A.GABAUFPOS = C.ABFAUFPOS AND C.ABFMANDANT = E.LSMANDANT  AND C.ABFLIEFNR = E.LSLIEFNR AND A.GABMANDANT = F.ABAMANDANT(+) AND A.GABAUFKRS = F.ABAVKAUFKRS(+)  AND A.GABAUFLFD = F.ABAVKAUFLFD(+) AND A.GABAUFPOS = F.ABAVKAUFPOS(+) AND A.GABMANDANT = J.GSMANDANT  AND A.GABART = J.GSART AND A.GABVAR = J.GSVAR  AND A.GABMANDANT = K.GSCMANDANT(+)  AND A.GABART = K.GSCART(+)  AND A.GABVAR = K.GSCVAR(+) AND D.GPMANDANT = G.LSMANDANT(+)  AND D.GPLIEFNR = G.LSLIEFNR(+) AND A.GABFARBE = K.GSCFARBE(+) AND A.GABBS = '22'  AND A.GABMANDANT = '00' AND A.GABBUCHDAT = TO_CHAR(SYSDATE, 'YYYYMMDD')  AND A.GABAUFKRS = '"
+ FKRS + @"' AND A.GABAUFLFD = '" + FLFD + @"' AND A.GABAUFPOS ='" + FPOS + @"'  AND not exists ( SELECT '1' FROM GABEW A1,GPDAT D1,ABPOS B1,GABEW F1,LAGPL L1  WHERE A1.GABMANDANT = D1.GPMANDANT  AND A1.GABPARTIE = D1.GPPARTIE  AND A1.GABPARTIEKZ = D1.GPPARTIEKZ AND A1.GABMANDANT = B1.ABPMANDANT  AND A1.GABAUFKRS = B1.ABPAUFKRS  AND A1.GABAUFLFD = B1.ABPAUFLFD  AND A1.GABAUFPOS = B1.ABPAUFPOS  AND A1.GABMANDANT = F1.GABMANDANT  AND A1.GABJJJJ = F1.GABJJJJ AND A1.GABBELEG = F1.GABBELEG  AND A1.GABPARTIE = F1.GABPARTIE AND A1.GABPARTIEKZ = F1.GABPARTIEKZ  AND F1.GABMANDANT = A.GABMANDANT  AND F1.GABPARTIE = A.GABPARTIE AND F1.GABPARTIEKZ = A.GABPARTIEKZ AND F1.GABLBEHI = A.GABLBEHI  AND F1.GABAUFKRS = A.GABAUFKRS  AND F1.GABAUFLFD = A.GABAUFLFD AND F1.GABAUFPOS = A.GABAUFPOS  AND F1.GABBUCHDAT = A.GABBUCHDAT AND A1.GABLO = L1.LPLO AND A1.GABLB = L1.LPLB  AND A1.GABLP = L1.LPPLATZ AND L1.LPLBKZ = 'L' AND A1.GABBS = '20'  AND F1.GABBS = '21')  ) GROUP BY ISSUEDAT, SPACE, SPINNINGLOT, DYELOT, ARTICLE, COLOR,  COLORDES,WORDERNO,SORDERNO,SUPPLIER, FACTORY,REQARTICLE,QTY order by article, spinninglot ";


                // When Connect2Proxy yields no table, the method returns an empty dataset.
                // Otherwise the first table is renamed YARNDN, the name the window and report look
                // up.
                setResultY = Connect2Proxy(oraGetData);
                if (setResultY.Tables.Count > 0)
                {
                    setResultY.Tables[0].TableName = "YARNDN";

                    foreach (DataRow drX in setResultY.Tables["YARNDN"].Rows)
                    {
                        string colName = "ARTICLE";
                        // Turning each character back into its single Latin-1 byte and reading
                        // those bytes as GB2312 restores Chinese text that reached the row decoded
                        // as Latin-1. Each two-byte GB2312 sequence becomes one Chinese character,
                        // while ASCII bytes pass through unchanged. The same step is repeated for
                        // COLORDES, SUPPLIER and FACTORY.
                        byte[] bOutput = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(drX[colName].ToString());
                        string outputStr = System.Text.Encoding.GetEncoding("gb2312").GetString(bOutput);
                        drX[colName] = outputStr;


                        colName = "COLORDES";
                        bOutput = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(drX[colName].ToString());
                        outputStr = System.Text.Encoding.GetEncoding("gb2312").GetString(bOutput);
                        drX[colName] = outputStr;
                        

                        colName = "SUPPLIER";
                        bOutput = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(drX[colName].ToString());
                        outputStr = System.Text.Encoding.GetEncoding("gb2312").GetString(bOutput);
                        drX[colName] = outputStr;

                        colName = "FACTORY";
                        bOutput = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(drX[colName].ToString());
                        outputStr = System.Text.Encoding.GetEncoding("gb2312").GetString(bOutput);
                        drX[colName] = outputStr;
                    }
                    // Merging into a fresh dataset returns a copy of the renamed table rather than
                    // the set that Connect2Proxy produced.
                    setResultA.Merge(setResultY);
                    
                }
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
                // The error is logged here and rethrown, so BuildGBBEW can still report the
                // failure in its status message.
                throw;
            }
            return setResultA;
        }

        public DataSet BuildGBBEW(DataRow dwUI)
        {
            DataSet setResult = new DataSet();
            try
            {
                EventDispatcher.Instance.RaiseStatus("查询开始");
                setResult.Merge(GetRawData(dwUI));

                EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.Completed);

            }
            catch (Exception err)
            {
                Tracer.Error(ABPOS + err.StackTrace, err);
                // The exception is not passed on. The caller gets the empty setResult, so a
                // failure and an empty result look alike apart from the status text.
                EventDispatcher.Instance.RaiseStatus("查询失败：" + err.Message);
            }
            return setResult;
        }


    }
}
