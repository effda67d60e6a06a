<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_frmCdslPoaDetails" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>CDSL POA Details</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        // Called at every load; the list is complete from the server, so there is no client step.
        function PageLoad() { }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hdnID" runat="server" />
        <asp:HiddenField ID="hdnSeg" runat="server" />
        <a href="javascript:grid.PerformCallback('s');">Filter</a> |
        <a href="javascript:grid.PerformCallback('All');">All Records</a>
        <dxwgv:ASPxGridView ID="gridStcokIssue" runat="server" ClientInstanceName="grid" KeyFieldName="POAMasterID" Width="100%"
            OnCustomCallback="gridStcokIssue_CustomCallback">
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="POAMasterID" Caption="POA ID" VisibleIndex="0" />
                <dxwgv:GridViewDataTextColumn FieldName="POAName" Caption="POA Name" VisibleIndex="1" />
                <dxwgv:GridViewDataTextColumn FieldName="BenAccountNumber" Caption="BO ID" VisibleIndex="2" />
                <dxwgv:GridViewDataTextColumn FieldName="Purpose" Caption="Purpose" VisibleIndex="3" />
                <dxwgv:GridViewDataTextColumn FieldName="EffectiveFrom" Caption="Effective From" VisibleIndex="4" />
                <dxwgv:GridViewDataTextColumn FieldName="EffectiveTo" Caption="Effective To" VisibleIndex="5" />
                <dxwgv:GridViewDataTextColumn FieldName="Status" Caption="Status" VisibleIndex="6" />
            </Columns>
            <Settings ShowFilterRow="False" />
        </dxwgv:ASPxGridView>
    </form>
</body>
</html>
