<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_cdslImpSattlement" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>CDSL Settlement Import</title>
    <script src="../js/common.js"></script>
    <script type="text/javascript">
        // A file must be chosen before the import is posted.
        function ValidateFile(source, args) { args.IsValid = document.getElementById('OFDSelectFile').value != ''; }
    </script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h3>Import CDSL Settlements</h3>
        <asp:Panel ID="Panelmain" runat="server">
            <table>
                <tr>
                    <td>Period</td>
                    <td>
                        <dxe:ASPxDateEdit ID="txtstartDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" />
                        to
                        <dxe:ASPxDateEdit ID="txtendDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" />
                    </td>
                </tr>
                <tr>
                    <td>Settlement file (.csv)</td>
                    <td>
                        <asp:FileUpload ID="OFDSelectFile" runat="server" />
                        <asp:CustomValidator ID="CustomValidator1" runat="server" ClientValidationFunction="ValidateFile"
                            ControlToValidate="OFDSelectFile" ValidateEmptyText="true"
                            ErrorMessage="Select a file to import." Display="Dynamic" ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" /></td>
                </tr>
            </table>
            <p><asp:Label ID="importstatus" runat="server" ForeColor="Blue" /></p>
        </asp:Panel>
    </form>
</body>
</html>
