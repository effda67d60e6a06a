<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_frm_NSCCLMarginFO" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>NSCCL Margin Report F&amp;O Import</title>
    <script src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h3>Import NSCCL Margin Report (F&amp;O)</h3>
        <asp:HiddenField ID="hdfname" runat="server" />
        <table>
            <tr>
                <td>Margin file (.csv)</td>
                <td><asp:FileUpload ID="MarketStatsSelectFile" runat="server" /></td>
            </tr>
            <tr>
                <td></td>
                <td><asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" /></td>
            </tr>
            <tr id="trYesNo" runat="server">
                <td>This file was imported before. Import it again?</td>
                <td>
                    <asp:Button ID="btnYes" runat="server" Text="Yes" OnClick="btnYes_Click" />
                    <asp:Button ID="btnNo" runat="server" Text="No" OnClick="btnNo_Click" />
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
