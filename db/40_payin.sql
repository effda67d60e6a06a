-- Pay-in from own account (management/PayInOwnAccount.aspx): depository accounts, scrips, the
-- settlements' delivery obligations, the own accounts' holdings, the instructions made, and the
-- procedures Fetch_AccountName, Report_DeliveryProcessing and DeliveryProcessingPayInOwnAccount.
create table Master_DPAccounts (DPAccounts_ID int primary key, DPAccounts_ShortName varchar(50), DPAccounts_AccountType varchar(20),
    DPAccounts_CompanyID varchar(10), DPAccounts_ExchangeSegmentID int, DPAccounts_IsClosed varchar(1));
create table Master_Scrips (Scrips_ProductID int primary key, Scrips_ISIN varchar(12), Scrips_Name varchar(50));
-- what each client has to deliver in a settlement (a positive quantity is a pay-in obligation)
create table Trans_DeliveryObligations (Obligation_ID serial primary key, Obligation_CompanyID varchar(10), Obligation_SegmentID int,
    Obligation_FinYear varchar(10), Obligation_SettNumber varchar(7), Obligation_SettType varchar(1), Obligation_CustomerID varchar(20),
    Obligation_ISIN varchar(12), Obligation_ProductID int, Obligation_Quantity numeric(18,3));
-- what a depository account holds for each client
create table Trans_DPHoldings (Holding_AccountID int, Holding_CustomerID varchar(20), Holding_ISIN varchar(12), Holding_ProductID int,
    Holding_Quantity numeric(18,3));
-- the delivery instructions made (Type IA: inter-account, XE: reconstitution through the system account)
create table Trans_DeliveryInstructions (Instruction_ID serial primary key, Instruction_FinYear varchar(10), Instruction_CompanyID varchar(10),
    Instruction_SegmentID int, Instruction_TransferDate timestamp, Instruction_CustomerID varchar(20), Instruction_ISIN varchar(12),
    Instruction_ProductID int, Instruction_Quantity numeric(18,3), Instruction_SourceAccountID varchar(20), Instruction_SettNumberSource varchar(7),
    Instruction_SettTypeSource varchar(1), Instruction_TargetAccountID varchar(20), Instruction_SettNumber varchar(7), Instruction_SettType varchar(1),
    Instruction_Type varchar(2), Instruction_Remarks varchar(300), Instruction_CreateUser int, Instruction_CreateDateTime timestamp default now());

-- The accounts that the criteria (a where clause, as the caller writes it) selects: ID is
-- "account id~account type", ShortName the account's name.
create function Fetch_AccountName(Criteria varchar) returns table("ID" text, "ShortName" text) language plpgsql as $$
begin
    return query execute 'select DPAccounts_ID::text || ''~'' || rtrim(DPAccounts_AccountType), DPAccounts_ShortName::text from Master_DPAccounts '
        || regexp_replace(coalesce(Criteria, ''), '\misnull\s*\(', 'coalesce(', 'gi') || ' order by DPAccounts_ShortName';
end $$;

-- Type PIOWN: what the own account ReleaseAcDetails can move to the pay-in of the settlements whose
-- delivery pay-in falls on PayoutDate: per client obligation, the least of the obligation and what
-- the account holds for that client in the same ISIN (under the obligation's product or another one,
-- OtherProductID, which then is reconstituted through the company's system account).
create function Report_DeliveryProcessing(Finyear varchar, CompanyID varchar, SegmentID int, PayoutDate timestamp, Client varchar,
    Scrip varchar, GrpId varchar, GrpType varchar, branchhiearchy varchar, Type varchar, ReleaseAcDetails varchar, ActType varchar)
returns table("ClientID" text, "ClientName" text, "ISIN" text, "ProductID" int, "ScripName" text, "TransFerable" numeric,
    "SettlementNumber" text, "OtherProductID" int, "OtherScripName" text, "SystmAcID" int) language plpgsql as $$
begin
    if Report_DeliveryProcessing.Type <> 'PIOWN' then
        raise exception 'Report_DeliveryProcessing: type % is not handled', Report_DeliveryProcessing.Type;
    end if;
    return query
    select o.Obligation_CustomerID::text, trim(c.cnt_firstName || ' ' || c.cnt_lastName), o.Obligation_ISIN::text, o.Obligation_ProductID,
        p.Scrips_Name::text, least(o.Obligation_Quantity, h.Holding_Quantity), (o.Obligation_SettNumber || o.Obligation_SettType)::text,
        h.Holding_ProductID, hp.Scrips_Name::text,
        (select a.DPAccounts_ID from Master_DPAccounts a where rtrim(a.DPAccounts_AccountType) = '[SYSTM]'
            and a.DPAccounts_CompanyID = Report_DeliveryProcessing.CompanyID order by a.DPAccounts_ID limit 1)
    from Trans_DeliveryObligations o
    join Master_Settlements s on s.settlements_exchangesegmentid = o.Obligation_SegmentID and s.Settlements_FinYear = o.Obligation_FinYear
        and rtrim(s.settlements_Number) = o.Obligation_SettNumber and rtrim(s.settlements_TypeSuffix) = o.Obligation_SettType
    join Trans_DPHoldings h on h.Holding_AccountID::text = trim(ReleaseAcDetails) and h.Holding_CustomerID = o.Obligation_CustomerID
        and h.Holding_ISIN = o.Obligation_ISIN and h.Holding_Quantity > 0
    left join tbl_master_contact c on c.cnt_internalId = o.Obligation_CustomerID
    left join Master_Scrips p on p.Scrips_ProductID = o.Obligation_ProductID
    left join Master_Scrips hp on hp.Scrips_ProductID = h.Holding_ProductID
    where o.Obligation_CompanyID = Report_DeliveryProcessing.CompanyID and o.Obligation_SegmentID = Report_DeliveryProcessing.SegmentID
        and o.Obligation_FinYear = Report_DeliveryProcessing.Finyear and o.Obligation_Quantity > 0
        and s.settlements_DeliveryPayin::date = PayoutDate::date
    order by o.Obligation_CustomerID, o.Obligation_ISIN, h.Holding_ProductID;
end $$;

-- Records the instructions of the XML (<NewDataSet><Table>CustomerID, ISIN, ProductID, TransFerable,
-- AccountID, SettNumberSource, SettTypeSource, OwnAccTarget, SettNumber, SettType, Type, Remarks</Table>...).
create function DeliveryProcessingPayInOwnAccount(PayInOwnAccount text, Finyear varchar, compID varchar, segmentid int,
    TransferDate timestamp, CreateUser int) returns void language plpgsql as $$
begin
    insert into Trans_DeliveryInstructions (Instruction_FinYear, Instruction_CompanyID, Instruction_SegmentID, Instruction_TransferDate,
        Instruction_CustomerID, Instruction_ISIN, Instruction_ProductID, Instruction_Quantity, Instruction_SourceAccountID,
        Instruction_SettNumberSource, Instruction_SettTypeSource, Instruction_TargetAccountID, Instruction_SettNumber, Instruction_SettType,
        Instruction_Type, Instruction_Remarks, Instruction_CreateUser)
    select Finyear, compID, segmentid, TransferDate, x.CustomerID, x.ISIN, x.ProductID, x.TransFerable, x.AccountID, x.SettNumberSource,
        x.SettTypeSource, x.OwnAccTarget, x.SettNumber, x.SettType, x.Type, x.Remarks, CreateUser
    from xmltable('/NewDataSet/Table' passing xmlparse(document PayInOwnAccount) columns CustomerID varchar path 'CustomerID',
        ISIN varchar path 'ISIN', ProductID int path 'ProductID', TransFerable numeric path 'TransFerable', AccountID varchar path 'AccountID',
        SettNumberSource varchar path 'SettNumberSource', SettTypeSource varchar path 'SettTypeSource', OwnAccTarget varchar path 'OwnAccTarget',
        SettNumber varchar path 'SettNumber', SettType varchar path 'SettType', Type varchar path 'Type', Remarks varchar path 'Remarks') x;
end $$;

-- Demo Broking's accounts: two own (one holding nothing), one closed, the NSE-FO (segment 2) pool and
-- pay-in, an NSE-CM pool, the system account; and an own account of the second company.
insert into Master_DPAccounts values (1, 'Own HDFC DP', '[Own]', 'COR0000001', null, 'O'), (2, 'Own ICICI DP', '[Own]', 'COR0000001', null, 'O'),
    (3, 'Own Old DP', '[Own]', 'COR0000001', null, 'C'), (4, 'NSE-FO Pool', '[POOL]', 'COR0000001', 2, 'O'),
    (5, 'NSE-FO Payin', '[PLPAYIN]', 'COR0000001', 2, null), (6, 'NSE-CM Pool', '[POOL]', 'COR0000001', 1, 'O'),
    (7, 'System Account', '[SYSTM]', 'COR0000001', null, 'O'), (8, 'Second Own DP', '[Own]', 'COR0000002', null, 'O');
insert into Master_Scrips values (101, 'INE002A01018', 'RELIANCE EQ'), (102, 'INE009A01021', 'INFOSYS EQ'),
    (103, 'INE040A01034', 'HDFCBANK EQ'), (104, 'INE002A01018', 'RELIANCE BE'), (105, 'INE062A01020', 'SBIN EQ');
insert into Master_Settlements values (2, '2026-2027', '2026002', 'N', '2026-12-28');
insert into Trans_DeliveryObligations (Obligation_CompanyID, Obligation_SegmentID, Obligation_FinYear, Obligation_SettNumber, Obligation_SettType,
    Obligation_CustomerID, Obligation_ISIN, Obligation_ProductID, Obligation_Quantity) values
    ('COR0000001', 2, '2026-2027', '2026001', 'N', 'CLA0000001', 'INE002A01018', 101, 100),
    ('COR0000001', 2, '2026-2027', '2026001', 'N', 'CLB0000002', 'INE009A01021', 102, 50),
    ('COR0000001', 2, '2026-2027', '2026001', 'N', 'CLC0000003', 'INE040A01034', 103, 30),
    ('COR0000001', 2, '2026-2027', '2026002', 'N', 'CLA0000001', 'INE062A01020', 105, 40);
insert into Trans_DPHoldings values (1, 'CLA0000001', 'INE002A01018', 104, 60), (1, 'CLB0000002', 'INE009A01021', 102, 80),
    (1, 'CLC0000003', 'INE040A01034', 103, 30), (1, 'CLA0000001', 'INE062A01020', 105, 40), (8, 'CLA0000001', 'INE002A01018', 101, 100);
