<%@ Page Language="C#" AutoEventWireup="true" Inherits="Management_ArbitrageRatesMaster_Int" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>International Arbitrage Rates</title>
  <script type="text/javascript" src="../js/common.js"></script>
  <script type="text/javascript">
    function ShowFilter() { grid.PerformCallback('s'); }
    function ShowAll() { grid.PerformCallback('All'); }
  </script>
</head>
<body>
<form id="form1" runat="server">
<table width="100%">
  <tr><td colspan="2"><h3>International Arbitrage Rates</h3></td></tr>
  <tr>
    <td><a href="javascript:ShowFilter();">Show Filter</a> | <a href="javascript:ShowAll();">All Records</a></td>
    <td id="td_export" runat="server" align="right">
      <dxe:ASPxComboBox ID="cmbExport" runat="server" AutoPostBack="True" OnSelectedIndexChanged="cmbExport_SelectedIndexChanged">
        <Items>
          <dxe:ListEditItem Text="Export to" Value="0" />
          <dxe:ListEditItem Text="PDF" Value="1" />
          <dxe:ListEditItem Text="XLS" Value="2" />
          <dxe:ListEditItem Text="RTF" Value="3" />
          <dxe:ListEditItem Text="CSV" Value="4" />
        </Items>
      </dxe:ASPxComboBox>
    </td>
  </tr>
  <tr>
    <td colspan="2">
  <dxwgv:ASPxGridView ID="grid" runat="server" ClientInstanceName="grid" KeyFieldName="IntArbRates_ID" Width="100%"
    OnCustomCallback="grid_CustomCallback" OnRowDeleting="grid_RowDeleting" OnHtmlRowCreated="grid_HtmlRowCreated"
    OnCommandButtonInitialize="grid_CommandButtonInitialize">
    <Columns>
      <dxwgv:GridViewDataTextColumn FieldName="IntArbRates_ID" Caption="ID" VisibleIndex="0" />
      <dxwgv:GridViewDataTextColumn FieldName="Date" Caption="Date" VisibleIndex="1" />
      <dxwgv:GridViewDataTextColumn FieldName="AssetName" Caption="Asset" VisibleIndex="2" />
      <dxwgv:GridViewDataTextColumn FieldName="ExchangeFromName" Caption="Exchange From" VisibleIndex="3" />
      <dxwgv:GridViewDataTextColumn FieldName="ExchangeToName" Caption="Exchange To" VisibleIndex="4" />
      <dxwgv:GridViewDataTextColumn FieldName="ExpiryFrom" Caption="Expiry From" VisibleIndex="5" />
      <dxwgv:GridViewDataTextColumn FieldName="ExpiryTo" Caption="Expiry To" VisibleIndex="6" />
      <dxwgv:GridViewDataTextColumn FieldName="Rate" Caption="Rate" VisibleIndex="7" />
      <dxwgv:GridViewDataTextColumn Caption="Change" VisibleIndex="8">
        <DataItemTemplate>Change</DataItemTemplate>
      </dxwgv:GridViewDataTextColumn>
      <dxwgv:GridViewCommandColumn Caption="Delete" VisibleIndex="9">
        <DeleteButton Visible="True" />
      </dxwgv:GridViewCommandColumn>
    </Columns>
    <Settings ShowFilterRow="False" />
  </dxwgv:ASPxGridView>
    </td>
  </tr>
</table>
<asp:TextBox ID="TextBox1" runat="server" style="display:none" />
<dxexp:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="grid" />
</form>
</body>
</html>
