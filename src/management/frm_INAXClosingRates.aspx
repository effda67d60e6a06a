<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_frm_INAXClosingRates" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>INAX Closing Rates Import</title>
    <script src="../js/common.js"></script>
    <script type="text/javascript">
        // '1' shows the grid of the products that the import did not know; anything else hides it.
        function HideShowGrid(show) { document.getElementById('divMissing').style.display = show == '1' ? '' : 'none'; }
        // At start the grid is hidden; an import that finds unknown products shows it.
        function PageLoad() { HideShowGrid('0'); }
    </script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h3>Import INAX Closing Rates</h3>
        <asp:Panel ID="Panelmain" runat="server">
            <table>
                <tr>
                    <td>Closing rates file (.csv)</td>
                    <td><asp:FileUpload ID="OFDSelectFile" runat="server" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:Button ID="BtnSave" runat="server" Text="Import" OnClick="BtnSave_Click" /></td>
                </tr>
            </table>
        </asp:Panel>
        <div id="divMissing">
            <h4>Products not found</h4>
            <dxwgv:ASPxGridView ID="GvMissingProducts" runat="server" ClientInstanceName="GvMissingProducts">
                <Columns>
                    <dxwgv:GridViewDataTextColumn FieldName="Product" Caption="Product" VisibleIndex="0" />
                    <dxwgv:GridViewDataTextColumn FieldName="RateDate" Caption="Date" VisibleIndex="1" />
                    <dxwgv:GridViewDataTextColumn FieldName="ClosingRate" Caption="Closing Rate" VisibleIndex="2" />
                </Columns>
            </dxwgv:ASPxGridView>
        </div>
    </form>
</body>
</html>
