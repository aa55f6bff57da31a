/*
 * Backs a page that links shop-level product levels to one redeem record, whose key comes from the
 * KeyID query string. Two grids share one MySQL connection: GvBranch lists the shops already
 * linked, and GvProductleve lists the eligible levels not yet linked. The save handler inserts
 * link rows for the checked levels, and the delete handler removes the checked links. Both
 * handlers then stamp the redeem setting with the staff ID and time, rebind both grids, and report
 * the result through a startup alert script. The connection opens in Page_Load and closes in
 * OnUnload.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class RedeemManagementSetBranch : System.Web.UI.Page
{
    #region VAR

    /// <summary>
    /// JavaScript that the button handlers fill with an alert call; each handler registers it as a
    /// startup script once the work is done.
    /// </summary>
    public string script = "";
    public string scriptRadio = "";
    MySql.Data.MySqlClient.MySqlConnection objConn = new MySql.Data.MySqlClient.MySqlConnection();
    POSMySQL.POSControl.CDBUtil objDB = new POSMySQL.POSControl.CDBUtil();
    BackOfficeClass.Configuration.CCategory getDataInfo = new BackOfficeClass.Configuration.CCategory();

    #endregion VAR

    #region Page
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, so every handler below can rely on the
        // connection that OnUnload later closes.
        objConn = objDB.EstablishConnection();

        if (!IsPostBack)
        {
            if (Request.QueryString["KeyID"].ToString() != "" || 
                Request.QueryString["KeyID"].ToString() != null)
            {
                // Grids are bound only on the first load; on postback their rows and checkbox
                // states come back from view state.
                IntProductBranch();
                IntProductLevel();
            }
        }
    }

    #endregion

    #region Fuction
    /// <summary>
    /// Joins the values of the selected items into a quoted, comma-separated list, e.g. selected A
    /// and B give 'A','B'; with nothing selected the result is an empty string.
    /// </summary>
    private string ckCriteria(CheckBoxList objCK)
    {
        string str = "";
        foreach (ListItem item in objCK.Items)
        {
            if (item.Selected)
            {
                str = (str == "" ? "'" + item.Value + "'" : str + ",'" + item.Value + "'");
            }
        }
        return str;
    }

    /// <summary>
    /// Collects the text of cell 1 from every row whose ckID checkbox is checked, in grid order.
    /// </summary>
    private System.Collections.ArrayList checkedProduct()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (GridViewRow row in GvProductleve.Rows)
        {
            CheckBox checkbox = (CheckBox)row.FindControl("ckID");
            if (checkbox.Checked == true)
            {
                list.Add(row.Cells[1].Text);
            }
        }
        return list;
    }

    /// <summary>
    /// Same as checkedProduct but reads GvBranch, so the list holds the shop IDs chosen for
    /// deletion.
    /// </summary>
    private System.Collections.ArrayList checkedShopID()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (GridViewRow row in GvBranch.Rows)
        {
            CheckBox checkbox = (CheckBox)row.FindControl("ckID");
            if (checkbox.Checked == true)
            {
                list.Add(row.Cells[1].Text);
            }
        }
        return list;
    }
    private void IntProductBranch()
    {
        DataTable dtProductLinkbranch = ShopData();
        GvBranch.DataSource = dtProductLinkbranch;
        GvBranch.DataBind();
    }

    private void IntProductLevel()
    {
        // Candidate levels are shop levels that are neither master shops nor deleted;
        // FilterProductLevel then drops the ones already linked.
        string _sql = "select * from productlevel where IsShop = 1 and MasterShop = 0 and  Deleted =0 order by ProductLevelName";
        DataTable dtProductLevel = objDB.List(_sql, objConn);
        dtProductLevel = FilterProductLevel(dtProductLevel);
        GvProductleve.DataSource = dtProductLevel;
        GvProductleve.DataBind();
    }

    /// <summary>
    /// แบบ SQL
    /// </summary>
    public DataTable ShopData()
    {
        string _sql = "select * from  redeempointshoplink t1  \r\n";
        _sql += "left join productlevel t2 on t1.shopID = t2.productlevelID  \r\n";
        // A left join keeps link rows even when no matching productlevel exists, so such links
        // still show with empty level columns.
        _sql += "where redeemid = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "'";
        return objDB.List(_sql, objConn);
    }


    protected void GvProductleve_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Saves the row's current background in a page-global currentcolor so that onmouseout
            // can restore it.
            e.Row.Attributes.Add("onmouseover", "currentcolor=this.style.backgroundColor;this.style.backgroundColor='#CCCCCC'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=currentcolor");
        }

    }

    /// <summary>
    /// กรองข้อมูลให้ Levelไม่ซ้ำ
    /// </summary>
    public DataTable FilterProductLevel(DataTable dtProductLevel)
    {
        // Reads the shop IDs already linked to this redeem record; these are the levels to hide
        // from the candidate list.
        DataTable dtBranch = objDB.List("select * from  redeempointshoplink where RedeemID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "'", objConn);
        System.Collections.ArrayList _al = new System.Collections.ArrayList();
        // ID "0" is always in the exclusion list, so a level row whose ID is "0" is removed along
        // with the linked ones.
        _al.Add("0");
        foreach (DataRow dr in dtBranch.Rows)
        {
            _al.Add(dr["ShopID"].ToString());
        }

        for (int i = 0; i < dtProductLevel.Rows.Count; i++)
        {
            if (_al.Contains(dtProductLevel.Rows[i]["ProductLevelID"].ToString()))
            {
                // Delete only marks the row as deleted and does not remove it, so indexing by i
                // stays valid during the loop; bound grids skip rows marked this way.
                dtProductLevel.Rows[i].Delete();
            }
        }

        return dtProductLevel;
    }

    /// <summary>
    /// Save Button
    /// </summary>
    protected void bntOk_Click(object sender, EventArgs e)
    {
        //ตรวจสอบว่าเลือกรายการ Level ครบถ่้วนแล้วหรือยัง
        System.Collections.ArrayList DataProduct = checkedProduct();

        string _sql = "";
        if (DataProduct.Count > 0)
        {
            // A first checked value of "0" means "all": the selection is replaced by every
            // eligible level not yet linked.
            if (DataProduct[0].ToString() == "0")//เลือก All
            {//เลือกทั้งหมด
                DataTable dt = FilterProductLevel(objDB.List("select * from productlevel where IsShop = 1 and MasterShop = 0 and Deleted = 0", objConn));
                // Commits the deletions made by FilterProductLevel so that the loop below sees
                // only the remaining rows; reading a field of a row still marked deleted would
                // throw.
                dt.AcceptChanges();
                
                DataProduct.Clear();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataProduct.Add(dt.Rows[i]["ProductlevelID"].ToString());

                }
                
            }
            //เริ่มทำการ บันทึกข้อมุล
            for (int i = 0; i < DataProduct.Count; i++)
            {
                // One INSERT per chosen level, all appended into a single batch that sqlExecute
                // runs at once.
                _sql += " insert into redeempointshoplink(RedeemID,ShopID) values ( '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "','" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(DataProduct[i].ToString()) + "'); \r\n";
            }

            //update redeempointsetting
            string _sqlupdateProLevel = "update redeempointsetting set " +
            " updateBy = " + Session["StaffID"] +
            " \r\n,UpdateDate = now()" +
            " \r\n where RedeemID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "'";
            try
            {
                // The link inserts run first and the setting update second; if the inserts throw,
                // the update is skipped and the catch reports the error.
                objDB.sqlExecute(_sql, objConn);
                objDB.sqlExecute(_sqlupdateProLevel, objConn);
                //ทำการ Bind ใหม่
                IntProductBranch();
                // Rebinding after the save moves the newly linked levels from the candidate grid
                // into the linked grid.
                IntProductLevel();

                script = "alert('" + "ทำรายการเรียบร้อย" + "');";
            }
            catch (Exception ex)
            {
                // Single quotes are stripped from the exception text so it cannot end the
                // JavaScript string literal early.
                script = "alert('" + "ไม่สามารถทำการบันทึกได้ เนื่องจาก" + ex.Message.Replace("'", "") + "');";
            }
        }
        else
        {
            script = "alert('" + "กรุณาเลือกรายการที่ต้องการ" + "');";
        }
        ScriptManager.RegisterStartupScript(this, this.GetType(), "script_ref_name", script, true);
    }

    protected void bntDeleteShop_Click(object sender, EventArgs e)
    {
        //หาร Shop ทีเลือก
        System.Collections.ArrayList DataShopID = checkedShopID();
        string _sql = "";
        if (DataShopID.Count > 0)
        {
            //เริ่มทำการ ลบข้อมูล
            for (int i = 0; i < DataShopID.Count; i++)
            {
                if (_sql == "")
                {
                    // The first ID opens the IN list, and later IDs are appended with commas, e.g.
                    // IDs 5 and 7 give ShopID in ('5','7').
                    _sql = _sql + " Delete from redeempointshoplink where RedeemID ='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "' and ShopID in ('" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(DataShopID[i].ToString()) + "'";
                }
                else
                {
                    _sql = _sql + ",'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(DataShopID[i].ToString()) + "'";
                }
            }
            // Closes the IN list; this point is reached only when at least one ID was added, so
            // the statement is always complete.
            _sql = _sql + ")";

            //update redeempointsetting
            string _sqlupdateShop = "update redeempointsetting set " +
            " updateBy = " + Session["StaffID"] +
            " \r\n,UpdateDate = now()" +
            " \r\n where RedeemID = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "'";
            try
            {
                // Delete first, then stamp the setting; a failure in the delete skips the stamp
                // and the rebind.
                objDB.sqlExecute(_sql, objConn);
                objDB.sqlExecute(_sqlupdateShop, objConn);
                //ทำการ Bind ใหม่
                IntProductBranch();
                IntProductLevel();

                script = "alert('" + "ลบ รายการเรียบร้อย" + "');";
            }
            catch (Exception ex)
            {
                script = "alert('" + "ไม่สามารถทำการบันทึกได้" + ex.Message.Replace("'", "") + "');";
            }
        }
        else
        {
            script = "alert('" + "ยังไม่ได้เลือกรายการ" + "');";
        }
        ScriptManager.RegisterStartupScript(this, this.GetType(), "script_ref_name", script, true);
    }
    #endregion

    #region Link Check Box

    /// <summary>
    /// Checks every row in GvProductleve, the grid of levels that can still be linked.
    /// </summary>
    protected void LinkBranchSelect_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow Row in GvProductleve.Rows)
        {
            CheckBox CheckBox = (CheckBox)Row.FindControl("ckID");
            CheckBox.Checked = true;
        }
    }

    /// <summary>
    /// Unchecks every row in GvProductleve.
    /// </summary>
    protected void LinkBranchClear_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow Row in GvProductleve.Rows)
        {
            CheckBox CheckBox = (CheckBox)Row.FindControl("ckID");
            CheckBox.Checked = false;
        }
    }

    /// <summary>
    /// Checks every row in GvBranch, the grid of linked shops.
    /// </summary>
    protected void LinkButtonSelectPro_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow Row in GvBranch.Rows)
        {
            CheckBox CheckBox = (CheckBox)Row.FindControl("ckID");
            CheckBox.Checked = true;
        }
    }

    /// <summary>
    /// Unchecks every row in GvBranch.
    /// </summary>
    protected void LinkButtonClearPro_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow Row in GvBranch.Rows)
        {
            CheckBox CheckBox = (CheckBox)Row.FindControl("ckID");
            CheckBox.Checked = false;
        }
    }

    #endregion

    #region Release
    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);
        // Closes the connection opened in Page_Load after the base unload has run, so it is closed
        // on every request.
        objConn.Close();
    }
    #endregion Release

    

   
}
