-- Imports of clearing and depository files: cdslImpSattlement, frm_NSCCLMarginFO,
-- frm_INAXClosingRates, Reco_NCLPledgeSec. Each procedure reads its file server-side (pg_read_file) from
-- the absolute path the page hands in (SaveCSVsql). Files are plain CSV: a header line (skipped), then
-- one record a line, fields separated by commas, not quoted; blank lines and CR line ends are ignored.
-- The layouts are described in the README ("Import file layouts").

-- The records of a file: line number and trimmed fields. A record with another number of fields
-- than expected, or an empty file (unless mayBeEmpty), fails the import. tail: text the page
-- appended to the file, dropped before reading.
create function imp_csv(path text, fields int, mayBeEmpty boolean default false, tail text default '')
returns table(n int, f text[]) language plpgsql as $$
declare body text := pg_read_file(path); r record;
begin
    if tail <> '' and right(body, length(tail)) = tail then body := left(body, -length(tail)); end if;
    if btrim(body, E' \r\n\t') = '' and not mayBeEmpty then raise exception 'File % is empty', path; end if;
    for r in select l.line, l.i from unnest(string_to_array(replace(body, E'\r', ''), E'\n')) with ordinality l(line, i)
             where l.i > 1 and btrim(l.line) <> '' loop
        f := string_to_array(r.line, ',');
        if cardinality(f) <> fields then
            raise exception 'Line % of % has % fields, % expected', r.i, path, cardinality(f), fields;
        end if;
        n := r.i;
        f := array(select btrim(x) from unnest(f) x);
        return next;
    end loop;
end $$;

-- 1. CDSL settlement calendar: CCID,MarketType,SettlementNumber,TradeDate,PayinDate,PayoutDate (dates yyyy-mm-dd).
create table Master_CdslSettlement (CdslSettlement_CCID varchar(2), CdslSettlement_MarketType varchar(4),
    CdslSettlement_Number varchar(7), CdslSettlement_TradeDate date, CdslSettlement_PayinDate date, CdslSettlement_PayoutDate date,
    CdslSettlement_ModifyUser int, CdslSettlement_ModifyDateTime timestamp,
    primary key (CdslSettlement_CCID, CdslSettlement_MarketType, CdslSettlement_Number));

-- Loads (adds or updates) the settlements whose trade date lies in the period; startdate and enddate
-- arrive as mm-dd-yyyy. Returns the number of settlements loaded.
create function cdslImportSattlementnew(Module text, FilePath text, ModifyUser int, startdate text, enddate text)
returns integer language plpgsql as $$
declare fromDate date := to_date(startdate, 'MM-DD-YYYY'); toDate date := to_date(enddate, 'MM-DD-YYYY'); loaded int;
begin
    if lower(Module) <> 'settlement' then raise exception 'Unknown module %', Module; end if;
    insert into Master_CdslSettlement
    select s.* from (select f[1], f[2], f[3], f[4]::date, f[5]::date, f[6]::date, ModifyUser, localtimestamp(0)
                     from imp_csv(FilePath, 6)) s(ccid, mkt, num, trade, payin, payout, usr, ts)
    where s.trade between fromDate and toDate
    on conflict (CdslSettlement_CCID, CdslSettlement_MarketType, CdslSettlement_Number) do update set
        CdslSettlement_TradeDate = excluded.CdslSettlement_TradeDate, CdslSettlement_PayinDate = excluded.CdslSettlement_PayinDate,
        CdslSettlement_PayoutDate = excluded.CdslSettlement_PayoutDate, CdslSettlement_ModifyUser = excluded.CdslSettlement_ModifyUser,
        CdslSettlement_ModifyDateTime = excluded.CdslSettlement_ModifyDateTime;
    get diagnostics loaded = row_count;
    return loaded;
end $$;

-- 2. NSCCL F&O margin report: MarginDate,ClientCode,InitialMargin,ExposureMargin,TotalMargin.
create table Trans_NSCCLMarginFO (NSCCLMarginFO_CompanyID varchar(10), NSCCLMarginFO_SegmentID int, NSCCLMarginFO_Date date,
    NSCCLMarginFO_ClientCode varchar(20), NSCCLMarginFO_InitialMargin numeric(18,2), NSCCLMarginFO_ExposureMargin numeric(18,2),
    NSCCLMarginFO_TotalMargin numeric(18,2), NSCCLMarginFO_ModifyUser int, NSCCLMarginFO_ModifyDateTime timestamp,
    primary key (NSCCLMarginFO_CompanyID, NSCCLMarginFO_SegmentID, NSCCLMarginFO_Date, NSCCLMarginFO_ClientCode));

-- The file's margins replace those of the company and segment for the dates it holds.
create function Import_NSCCL_MarginReportFO(COMPANY_ID varchar, SegmentId int, ModifyUser int, FilePath varchar)
returns integer language plpgsql as $$
declare loaded int;
begin
    delete from Trans_NSCCLMarginFO where NSCCLMarginFO_CompanyID = COMPANY_ID and NSCCLMarginFO_SegmentID = SegmentId
        and NSCCLMarginFO_Date in (select f[1]::date from imp_csv(FilePath, 5));
    insert into Trans_NSCCLMarginFO select COMPANY_ID, SegmentId, f[1]::date, f[2], f[3]::numeric, f[4]::numeric, f[5]::numeric,
        ModifyUser, localtimestamp(0) from imp_csv(FilePath, 5);
    get diagnostics loaded = row_count;
    return loaded;
end $$;

-- 3. INAX closing rates: RateDate,Product,ClosingRate (Product: Master_Products.Products_ShortName).
create table Trans_INAXClosingRates (INAXClosingRates_Date date, INAXClosingRates_ProductID int, INAXClosingRates_Rate numeric(18,4),
    INAXClosingRates_ModifyUser varchar(50), INAXClosingRates_ModifyDateTime timestamp,
    primary key (INAXClosingRates_Date, INAXClosingRates_ProductID));

-- Stores the rates of known products (a rate already stored for that date and product is replaced);
-- returns a message, then the records of the products it does not know.
create function Import_INAXClosingRates(Module text, FilePath text, ModifyUser text) returns setof refcursor language plpgsql as $$
declare message refcursor := 'inax_message'; missing refcursor := 'inax_missing'; loaded int; unknown int;
begin
    if Module <> 'INAXClosingRates' then raise exception 'Unknown module %', Module; end if;
    if to_regclass('pg_temp.imp_inax') is null then
        create temp table imp_inax (d date, product varchar(30), rate numeric(18,4), productId int);
    end if;
    truncate imp_inax;
    insert into imp_inax select f[1]::date, f[2], f[3]::numeric, p.Products_ID
        from imp_csv(FilePath, 3) left join Master_Products p on upper(p.Products_ShortName) = upper(f[2]);
    insert into Trans_INAXClosingRates select d, productId, rate, ModifyUser, localtimestamp(0) from imp_inax where productId is not null
    on conflict (INAXClosingRates_Date, INAXClosingRates_ProductID) do update set INAXClosingRates_Rate = excluded.INAXClosingRates_Rate,
        INAXClosingRates_ModifyUser = excluded.INAXClosingRates_ModifyUser, INAXClosingRates_ModifyDateTime = excluded.INAXClosingRates_ModifyDateTime;
    get diagnostics loaded = row_count;
    select count(*) into unknown from imp_inax where productId is null;
    open message for select loaded || ' closing rate(s) imported, ' || unknown || ' product(s) not found.' as "Message";
    return next message;
    open missing for select product as "Product", to_char(d, 'DD-MM-YYYY') as "RateDate", rate as "ClosingRate"
        from imp_inax where productId is null order by product, d;
    return next missing;
end $$;

-- Global settings per segment (tbl_master_companyExchange.exch_internalId).
create table tbl_master_globalSettings (GlobalSettings_SegmentID int, GlobalSettings_Name varchar(50), GlobalSettings_Value varchar(100),
    primary key (GlobalSettings_SegmentID, GlobalSettings_Name));
insert into tbl_master_globalSettings values (1, 'GS_DEBUGSTATE', '0'), (2, 'GS_DEBUGSTATE', '0');

-- The setting's value as an integer, 0 when it is not set.
create function GetGlobalSettingsValue(segment text, settingName text) returns integer language sql stable as $$
    select coalesce((select GlobalSettings_Value::int from tbl_master_globalSettings
                     where GlobalSettings_SegmentID::text = btrim(segment) and GlobalSettings_Name = settingName), 0)
$$;

-- 4. NCL pledged securities: ClientCode,ISIN,PledgeQty,UnpledgeQty,InvokeQty (ClientCode: the UCC).
-- The pledges held in the books, and the last file each user compared with them.
create table Trans_ClientPledge (ClientPledge_ClientCode varchar(20), ClientPledge_ISIN varchar(12), ClientPledge_SecurityName varchar(100),
    ClientPledge_PledgeQty int, ClientPledge_UnpledgeQty int, ClientPledge_InvokeQty int, primary key (ClientPledge_ClientCode, ClientPledge_ISIN));
create table Trans_NCLPledgeFile (NCLPledgeFile_ClientCode varchar(20), NCLPledgeFile_ISIN varchar(12), NCLPledgeFile_PledgeQty int,
    NCLPledgeFile_UnpledgeQty int, NCLPledgeFile_InvokeQty int, NCLPledgeFile_CreateUser int, NCLPledgeFile_CreateDateTime timestamp);
insert into Trans_ClientPledge values ('UCC001', 'INE002A01018', 'Reliance Industries Ltd', 100, 0, 0),
    ('UCC001', 'INE040A01034', 'HDFC Bank Ltd', 50, 10, 0), ('UCC002', 'INE467B01029', 'Tata Consultancy Services Ltd', 20, 0, 5);

-- Each client and ISIN of the file or of the pledges held, with both sides' quantities (net = pledged
-- - unpledged - invoked) and the difference of the nets. A file without records gives no rows.
-- The page appends "aa" to the file; it is dropped before reading.
create function Reco_NCLPledgeSecurities(FilePath text, CreateUser int)
returns table("ClientName" text, "ClientCode" text, "SecurityName" text, "Remarks" text, "ISIN" text,
    "FilePledgeQty" int, "FileUnpledgeQty" int, "FileInvokeQty" int, "FileNetQty" int,
    "HeldPledgeQty" int, "HeldUnpledgeQty" int, "HeldInvokeQty" int, "HeldNetQty" int, "DiffQty" int)
language plpgsql as $$
begin
    delete from Trans_NCLPledgeFile where NCLPledgeFile_CreateUser = CreateUser;
    insert into Trans_NCLPledgeFile select f[1], f[2], f[3]::int, f[4]::int, f[5]::int, CreateUser, localtimestamp(0)
        from imp_csv(FilePath, 5, true, 'aa');
    if not found then return; end if;
    return query
    with fl as (select NCLPledgeFile_ClientCode c, NCLPledgeFile_ISIN i, sum(NCLPledgeFile_PledgeQty)::int p,
                       sum(NCLPledgeFile_UnpledgeQty)::int u, sum(NCLPledgeFile_InvokeQty)::int v
                from Trans_NCLPledgeFile where NCLPledgeFile_CreateUser = CreateUser group by 1, 2),
         bk as (select ClientPledge_ClientCode c, ClientPledge_ISIN i, ClientPledge_SecurityName s, ClientPledge_PledgeQty p,
                       ClientPledge_UnpledgeQty u, ClientPledge_InvokeQty v from Trans_ClientPledge),
         r as (select coalesce(fl.c, bk.c) c, coalesce(fl.i, bk.i) i, bk.s, fl.p fp, fl.u fu, fl.v fv, fl.p - fl.u - fl.v fn,
                      bk.p hp, bk.u hu, bk.v hv, bk.p - bk.u - bk.v hn
               from fl full join bk on fl.c = bk.c and fl.i = bk.i)
    select coalesce(trim(concat_ws(' ', t.cnt_firstName, nullif(t.cnt_middleName, ''), t.cnt_lastName)), '')::text, r.c::text,
           coalesce(r.s, (select min(ClientPledge_SecurityName) from Trans_ClientPledge where ClientPledge_ISIN = r.i), '')::text,
           case when r.hp is null then 'Not in pledges held' when r.fp is null then 'Not in NCL file'
                when r.fn = r.hn then 'Matched' else 'Quantity mismatch' end, r.i::text,
           coalesce(r.fp, 0), coalesce(r.fu, 0), coalesce(r.fv, 0), coalesce(r.fn, 0),
           coalesce(r.hp, 0), coalesce(r.hu, 0), coalesce(r.hv, 0), coalesce(r.hn, 0), coalesce(r.fn, 0) - coalesce(r.hn, 0)
    from r left join tbl_master_contact t on t.cnt_UCC = r.c
    order by r.c, r.i;
end $$;
