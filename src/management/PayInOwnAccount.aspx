<%@ Page Language="C#" AutoEventWireup="true" Inherits="management_PayInOwnAccount" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Pay-in from Own Account</title>
    <script type="text/javascript" src="../js/common.js"></script>
    <script type="text/javascript">
        function Page_Load() { document.getElementById('ddlSourceAc').focus(); }
        // 1: nothing to move; 2: the rows to tick; 4: the instructions are recorded
        function RecordDisplay(obj) {
            var result = document.getElementById('divResult');
            if (obj == '2') result.style.display = '';
            else if (obj == '1') { result.style.display = 'none'; alert('No Record Found.'); }
            else if (obj == '4') { result.style.display = 'none'; alert('Instructions Generated Successfully.'); }
        }
        function ChangeRowColor(rowId, count) {
            for (var i = 0, row; (row = document.getElementById('row' + i)); i++)
                row.style.backgroundColor = row.id == rowId ? '#ffe1ac' : '';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <%-- Mono's ScriptManager.RegisterStartupScript writes nothing unless the page holds a ScriptManager --%>
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="False" />
        <table class="TableMain100">
            <tr>
                <td>Transfer Date :</td>
                <td><dxe:ASPxDateEdit ID="DtTransferDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
                <td>Payin Date :</td>
                <td><dxe:ASPxDateEdit ID="DtPayinDate" runat="server" EditFormat="Custom" EditFormatString="dd-MM-yyyy" Width="110px" /></td>
            </tr>
            <tr>
                <td>Source Account :</td>
                <td><asp:DropDownList ID="ddlSourceAc" runat="server" Width="200px" /></td>
                <td>Target Account :</td>
                <td><asp:DropDownList ID="ddlTargetAc" runat="server" Width="200px" /></td>
            </tr>
            <tr>
                <td colspan="4"><asp:Button ID="BtnScreen" runat="server" Text="Show" OnClick="BtnScreen_Click" /></td>
            </tr>
        </table>
        <div id="divResult">
            <div id="divdisplay" runat="server"></div>
            <asp:Button ID="btnGenerate1" runat="server" Text="Generate" OnClick="btnGenerate1_Click" />
            <asp:GridView ID="grdPayInOwnAc" runat="server" AutoGenerateColumns="False" Width="100%"
                OnRowCreated="grdPayInOwnAc_RowCreated" OnRowDataBound="grdPayInOwnAc_RowDataBound">
                <Columns>
                    <asp:TemplateField HeaderText="Select">
                        <ItemTemplate><asp:CheckBox ID="chkSelected" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Client">
                        <ItemTemplate><asp:Label ID="lblClientId" runat="server" Text='<%# Eval("ClientID") %>' />
                            <%# Eval("ClientName") %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="ISIN">
                        <ItemTemplate><asp:Label ID="lblIsin" runat="server" Text='<%# Eval("ISIN") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Product">
                        <ItemTemplate><asp:Label ID="lblProductId" runat="server" Text='<%# Eval("ProductID") %>' />
                            <%# Eval("ScripName") %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Transferable">
                        <ItemTemplate><asp:Label ID="lblTransFerable" runat="server" Text='<%# Eval("TransFerable") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Settlement">
                        <ItemTemplate><asp:Label ID="lblSettlementNumber" runat="server" Text='<%# Eval("SettlementNumber") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Other Product">
                        <ItemTemplate><asp:Label ID="lblOtherProductid" runat="server" Text='<%# Eval("OtherProductID") %>' />
                            <asp:Label ID="lblOtherScripName" runat="server" Text='<%# Eval("OtherScripName") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="System A/c">
                        <ItemTemplate><asp:Label ID="lblSystmAcId" runat="server" Text='<%# Eval("SystmAcID") %>' /></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnGenerate2" runat="server" Text="Generate" OnClick="btnGenerate2_Click" />
        </div>
        <script type="text/javascript">
            document.getElementById('divResult').style.display = document.getElementById('grdPayInOwnAc') ? '' : 'none';
        </script>
    </form>
</body>
</html>
