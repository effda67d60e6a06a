-- Masters, users and page rights shared by every page, with their seed rows.
create table tbl_master_company (cmp_internalid varchar(10) primary key, cmp_Name varchar(100));
create table tbl_master_exchange (exh_cntId varchar(10) primary key, exh_shortName varchar(20));
create table tbl_master_companyExchange (exch_internalId int primary key, exch_compId varchar(10), exch_exchId varchar(10),
    exch_segmentId varchar(10), exch_membershipType varchar(10));
create table tbl_master_segment (seg_id int primary key, seg_name varchar(50));
create table tbl_master_user (user_id int primary key, user_name varchar(50), user_loginId varchar(50) unique, user_password varchar(50),
    user_company varchar(10), user_finyear varchar(10), user_exchangesegmentid int, user_segid int, user_lastsegment int, user_lastsettno varchar(8));
create table tbl_trans_pageaccess (pageaccess_userid int, pageaccess_page varchar(200));
create table tbl_master_branch (branch_id int primary key, branch_code varchar(20), branch_description varchar(100));
create table tbl_master_groupMaster (gpm_id int primary key, gpm_code varchar(20), gpm_Description varchar(100), gpm_Type varchar(50));
create table tbl_master_contact (cnt_internalId varchar(20) primary key, cnt_firstName varchar(50), cnt_middleName varchar(50),
    cnt_lastName varchar(50), cnt_UCC varchar(20), cnt_branchid int);
create table Master_Products (Products_ID int primary key, Products_Name varchar(100), Products_ShortName varchar(30));
create table Master_Exchange (Exchange_ID int primary key, Exchange_Name varchar(100), Exchange_ShortName varchar(20));
create table Master_Currency (Currency_ID int primary key, Currency_Name varchar(50), Currency_AlphaCode varchar(3));
create table Master_ChargeGroup (ChargeGroup_Code varchar(10), ChargeGroup_Name varchar(50), ChargeGroup_Type varchar(2));
create table master_nsdlstaticdatacode (NSDLStaticData_ID int primary key, nsdlstaticdata_fieldName varchar(50),
    NsdlStaticData_TypeCode int, NsdlStaticData_SubTypeCode int, nsdlstaticdata_Description varchar(100));
create table master_cdslclients (cdslclients_ID int primary key, cdslclients_BenAccountNumber varchar(16), cdslclients_FirstHolderName varchar(100));
create table Master_Settlements (settlements_exchangesegmentid int, Settlements_FinYear varchar(10), settlements_Number varchar(7),
    settlements_TypeSuffix varchar(1), settlements_DeliveryPayin timestamp);

insert into tbl_master_company values ('COR0000001', 'Demo Broking Ltd'), ('COR0000002', 'Second Broking Ltd');
insert into tbl_master_exchange values ('EXC0000001', 'NSE'), ('EXC0000002', 'BSE');
insert into tbl_master_companyExchange values (1, 'COR0000001', 'EXC0000001', 'CM', 'TM'), (2, 'COR0000001', 'EXC0000001', 'FO', 'TM'),
    (3, 'COR0000002', 'EXC0000002', 'CM', 'TM');
insert into tbl_master_segment values (4, 'NSE-CM'), (5, 'NSE-FO');
insert into tbl_master_user values (1, 'Demo User', 'demo', 'demo123', 'COR0000001', '2026-2027', 2, 2, 5, '2026001N'),
    (2, 'Limited User', 'limited', 'limited123', 'COR0000001', '2026-2027', 2, 2, 5, '2026001N');
insert into tbl_trans_pageaccess select u, 'management/' || p from unnest(array[1, 2]) u, unnest(array['ArbitrageRatesMaster_Int.aspx',
    'ExchangeFee.aspx', 'TradingFee.aspx', 'TradingFee_DGCX.aspx', 'FXRateEntry.aspx', 'FXCoversionMarginRateEntry.aspx',
    'OfflineClient/General.aspx', 'PayInOwnAccount.aspx', 'SpreadAccountMapping.aspx', 'frmAddEditIFS_TradingEntities.aspx',
    'frmCdslPoaDetails.aspx', 'cdslImpSattlement.aspx', 'frm_NSCCLMarginFO.aspx', 'frm_INAXClosingRates.aspx', 'Reco_NCLPledgeSec.aspx']) p
    where not (u = 2 and p = 'ExchangeFee.aspx');
insert into tbl_master_branch values (1, 'HO', 'Head Office'), (2, 'KOL', 'Kolkata Branch');
insert into tbl_master_groupMaster values (1, 'FAM01', 'Sharma Family', 'Family'), (2, 'CORP01', 'Corporate Desk', 'Desk');
insert into tbl_master_contact values ('CLA0000001', 'Amit', '', 'Shah', 'UCC001', 1), ('CLB0000002', 'Bina', '', 'Roy', 'UCC002', 2),
    ('CLC0000003', 'Chandan', 'K', 'Das', 'UCC003', 1), ('TRD0000001', 'Tarun', '', 'Trader', 'TRD001', 1);
insert into Master_Products values (1, 'Gold', 'GOLD'), (2, 'Silver', 'SILVER'), (3, 'Crude Oil', 'CRUDE');
insert into Master_Exchange values (1, 'National Stock Exchange', 'NSE'), (2, 'Dubai Gold and Commodities Exchange', 'DGCX'),
    (3, 'London Metal Exchange', 'LME');
insert into Master_Currency values (1, 'Indian Rupee', 'INR'), (2, 'US Dollar', 'USD'), (3, 'Euro', 'EUR');
insert into Master_ChargeGroup values ('G1', 'Standard Group', '2'), ('G2', 'Premium Group', '2');
insert into master_nsdlstaticdatacode values (1, 'Beneficiary Type / Sub type', 1, 1, 'Resident Ordinary'),
    (2, 'Beneficiary Type / Sub type', 1, 2, 'Resident HUF'), (3, 'Beneficiary Type / Sub type', 2, 1, 'Foreign National'),
    (11, 'Occupation', null, null, 'Business'), (12, 'Occupation', null, null, 'Service');
insert into master_cdslclients values (1, '1201090000000011', 'Amit Shah'), (2, '1201090000000022', 'Bina Roy');
insert into Master_Settlements values (2, '2026-2027', '2026001', 'N', '2026-12-21'), (1, '2026-2027', '2026001', 'N', '2026-12-22');
