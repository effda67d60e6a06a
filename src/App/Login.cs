/*
 * Handles the sign-in button. A parameterized query fetches the user row that matches both the
 * trimmed login and the password as typed; if none matches, a message is shown. On a match, the
 * row's fields are copied into session keys as strings for the other pages to read (AjaxList and
 * the access check test userid). The user is then redirected to ReturnUrl, but only when it is a
 * local path.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

/// <summary>
/// The sign-in page: checks the user name and password against tbl_master_user, sets the session
/// values that the pages read from that user's row, then returns to the page that sent the user.
/// </summary>
public class Login : System.Web.UI.Page
{
    protected TextBox txtUser;
    protected TextBox txtPassword;
    protected Label lblMessage;

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        DataTable user = new DataTable();
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlDataAdapter da = new SqlDataAdapter("select user_id, user_company, user_finyear, user_exchangesegmentid, user_segid, user_lastsegment, user_lastsettno from tbl_master_user where user_loginId=@login and user_password=@password", con))
        {
            da.SelectCommand.Parameters.AddWithValue("@login", txtUser.Text.Trim());
            // The password is compared exactly as typed, without the trimming applied to the
            // login.
            da.SelectCommand.Parameters.AddWithValue("@password", txtPassword.Text);
            da.Fill(user);
        }
        if (user.Rows.Count == 0)
        {
            lblMessage.Text = "Wrong user name or password.";
            return;
        }
        // If several rows match, only the first one is used.
        DataRow row = user.Rows[0];
        Session["userid"] = row["user_id"].ToString();
        Session["LastCompany"] = row["user_company"].ToString();
        Session["LastFinYear"] = row["user_finyear"].ToString();
        Session["ExchangeSegmentID"] = row["user_exchangesegmentid"].ToString();
        Session["usersegid"] = row["user_segid"].ToString();
        Session["userlastsegment"] = row["user_lastsegment"].ToString();
        Session["LastSettNo"] = row["user_lastsettno"].ToString();
        string returnUrl = Request.QueryString["ReturnUrl"];
        if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/") && !returnUrl.StartsWith("//"))
            Response.Redirect(returnUrl);
        lblMessage.Text = "Signed in.";
    }
}
