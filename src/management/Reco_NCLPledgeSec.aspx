<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_Reco_NCLPledgeSec" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>NCL Pledged Securities Reconciliation</title>
    <script src="../js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h3>Reconcile NCL Pledged Securities</h3>
        <asp:HiddenField ID="hdnPath" runat="server" />
        <asp:HiddenField ID="hdnFileName" runat="server" />
        <asp:Panel ID="Panelmain" runat="server">
            <table>
                <tr>
                    <td>NCL pledge file (.csv)</td>
                    <td><asp:FileUpload ID="OFDSelectFile" runat="server" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:Button ID="BtnSave" runat="server" Text="Generate Excel" OnClick="BtnGenerate_Click" /></td>
                </tr>
            </table>
            <p><asp:Label ID="importstatus" runat="server" ForeColor="Red" /></p>
        </asp:Panel>
    </form>
</body>
</html>
