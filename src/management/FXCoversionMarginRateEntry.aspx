<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_FXCoversionMarginRateEntry" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>FX Coversion Margin Rate</title>
    <script src="../js/common.js"></script>
    <script type="text/javascript">
        // The grid's message after a refused delete.
        window.onload = function () {
            if (window.gridFXMR && gridFXMR.cpMessage) alert(gridFXMR.cpMessage);
        };
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>FX Coversion Margin Rate</h3>
        <a href="javascript:gridFXMR.PerformCallback('s')">Show Filter</a> |
        <a href="javascript:gridFXMR.PerformCallback('All')">All Records</a> |
        <dxe:ASPxComboBox ID="cmbExport" runat="server" AutoPostBack="True" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
            <Items>
                <dxe:ListEditItem Text="Export to" Value="0" />
                <dxe:ListEditItem Text="Excel" Value="1" />
            </Items>
        </dxe:ASPxComboBox>
        <dxwgv:ASPxGridView ID="GridFXMR" runat="server" ClientInstanceName="gridFXMR" KeyFieldName="FxMargin_ID"
            OnCustomCallback="GridFXMR_CustomCallback" OnRowDeleting="GridFXMR_RowDeleting" OnHtmlRowCreated="GridFXMR_HtmlRowCreated">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="RateDate" Caption="Rate Date" VisibleIndex="0" />
                <dxwgv:GridViewDataTextColumn FieldName="RateTillDate" Caption="Rate Till Date" VisibleIndex="1" />
                <dxwgv:GridViewDataTextColumn FieldName="FromCurrency" Caption="From Currency" VisibleIndex="2" />
                <dxwgv:GridViewDataTextColumn FieldName="ToCurrency" Caption="To Currency" VisibleIndex="3" />
                <dxwgv:GridViewDataTextColumn FieldName="FxMarginRate" Caption="Fx Margin Rate" VisibleIndex="4" />
                <dxwgv:GridViewDataTextColumn FieldName="CreateUser" Caption="Create User" VisibleIndex="5" />
                <dxwgv:GridViewCommandColumn VisibleIndex="6"><DeleteButton Visible="True" /></dxwgv:GridViewCommandColumn>
                <dxwgv:GridViewDataTextColumn FieldName="change" Caption="Status" VisibleIndex="7" />
            </Columns>
            <Settings ShowFilterRow="False" />
        </dxwgv:ASPxGridView>
    </form>
</body>
</html>
