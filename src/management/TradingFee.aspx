<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_TradingFee" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Trading Fees</title>
  <script type="text/javascript" src="../js/common.js"></script>
  <script type="text/javascript">
    function ShowAll() { grid.PerformCallback('All'); }
  </script>
</head>
<body>
<form id="form1" runat="server">
<table width="100%">
  <tr><td><h3>Trading Fees</h3></td></tr>
  <tr>
    <td>
      <a href="javascript:ShowAll();">All Records</a>
      &nbsp;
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
    <td>
  <dxwgv:ASPxGridView ID="ServiceTaxGrid" runat="server" ClientInstanceName="grid" KeyFieldName="TradingFee_ID" Width="100%"
    DataSourceID="ServiceTaxDataSource" OnCustomCallback="ServiceTaxGrid_CustomCallback"
    OnCustomJSProperties="ServiceTaxGrid_CustomJSProperties" OnCommandButtonInitialize="ServiceTaxGrid_CommandButtonInitialize">
    <Columns>
      <dxwgv:GridViewDataTextColumn FieldName="cmp_Name" Caption="Company" VisibleIndex="0" />
      <dxwgv:GridViewDataTextColumn FieldName="ddd" Caption="Segment" VisibleIndex="1" />
      <dxwgv:GridViewDataTextColumn FieldName="Product" Caption="Product" VisibleIndex="2" />
      <dxwgv:GridViewDataTextColumn FieldName="Exchange" Caption="Exchange" VisibleIndex="3" />
      <dxwgv:GridViewDataTextColumn FieldName="currency" Caption="Currency" VisibleIndex="4" />
      <dxwgv:GridViewDataTextColumn FieldName="r" Caption="Charge Group" VisibleIndex="5" />
      <dxwgv:GridViewDataTextColumn FieldName="TradingFee_Rate" Caption="Rate" VisibleIndex="6" />
      <dxwgv:GridViewDataTextColumn FieldName="TradingFee_DateFrom" Caption="Date From" VisibleIndex="7" />
      <dxwgv:GridViewDataTextColumn FieldName="TradingFee_DateTo" Caption="Date To" VisibleIndex="8" />
      <dxwgv:GridViewDataTextColumn FieldName="STApplicable" Caption="Service Tax" VisibleIndex="9" />
      <dxwgv:GridViewCommandColumn Caption="Delete" VisibleIndex="10">
        <DeleteButton Visible="True" />
      </dxwgv:GridViewCommandColumn>
      <dxwgv:GridViewDataTextColumn FieldName="TradingFee_ID" Caption="ID" Visible="False" />
      <dxwgv:GridViewDataTextColumn FieldName="TradingFee_CompanyID" Caption="Company ID" Visible="False" />
      <dxwgv:GridViewDataTextColumn FieldName="TradingFee_SegmentID" Caption="Segment ID" Visible="False" />
    </Columns>
    <Settings ShowFilterRow="False" />
  </dxwgv:ASPxGridView>
    </td>
  </tr>
</table>
<%-- The code sets SelectCommand; the grid deletes a row through DeleteCommand. --%>
<asp:SqlDataSource ID="ServiceTaxDataSource" runat="server" ConnectionString="<%$ AppSettings:DBConnectionDefault %>"
  ProviderName="System.Data.SqlClient"
  DeleteCommand="DELETE FROM Config_TradingFee WHERE TradingFee_ID=@TradingFee_ID">
  <DeleteParameters>
    <asp:Parameter Name="TradingFee_ID" Type="Int32" />
  </DeleteParameters>
</asp:SqlDataSource>
<dxexp:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="ServiceTaxGrid" />
</form>
</body>
</html>
