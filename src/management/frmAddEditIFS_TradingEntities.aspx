<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_frmAddEditIFS_TradingEntities" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>IFS Trading Entity</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function Validation() {
            if (document.getElementById('txtDateFrom').value == '') {
                alert('Date From can not be left blank.');
                return false;
            }
            return true;
        }
        // The trader's ID box is filled by the type-ahead list and never shown.
        function PageLoad() { document.getElementById('txtTrader_hidden').style.display = 'none'; }
        function OnCloseButtonClick() {
            if (window.parent && window.parent != window && window.parent.popup) window.parent.popup.Hide();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table class="TableMain100">
            <tr>
                <td>Source Company :</td>
                <td><asp:DropDownList ID="cmbCompSeg" runat="server" Width="250px" AutoPostBack="True"
                    OnSelectedIndexChanged="cmbCompSeg_SelectedIndexChanged" /></td>
            </tr>
            <tr>
                <td>Source Segment :</td>
                <td><asp:DropDownList ID="cmbSrcSeg" runat="server" Width="250px" AutoPostBack="True" AppendDataBoundItems="True"
                    DataTextField="Name" DataValueField="exch_internalId" OnSelectedIndexChanged="cmbSrcSeg_SelectedIndexChanged" /></td>
            </tr>
            <tr>
                <td>Trader :</td>
                <td><asp:TextBox ID="txtTrader" runat="server" Width="250px" autocomplete="off" />
                    <asp:TextBox ID="txtTrader_hidden" runat="server" /></td>
            </tr>
            <tr>
                <td>Date From :</td>
                <td><dxe:ASPxDateEdit ID="txtDateFrom" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
            </tr>
            <tr>
                <td>Date To :</td>
                <td><dxe:ASPxDateEdit ID="txtDateTo" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
            </tr>
            <tr>
                <td></td>
                <td><asp:Button ID="Button1" runat="server" Text="Save" OnClick="Button1_Click" />
                    <input type="button" id="btnCancel" runat="server" value="Cancel" /></td>
            </tr>
        </table>
    </form>
</body>
</html>
