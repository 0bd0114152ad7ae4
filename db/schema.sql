-- The tables and columns that the buyer API's queries name, plus the token table that session_values reads.
create table if not exists asm_trn_tsupplierinvoice (
  invoice_gid varchar(64) primary key,
  anchorsupplier2tag_gid varchar(64),
  institution_gid varchar(64),
  institution_name varchar(256),
  buyer_gid varchar(64),
  buyer_name varchar(256),
  anchorsupplier_gid varchar(64),
  anchorsupplier_name varchar(256),
  sub_limit decimal(18,2),
  supplierinvoice_refno varchar(128),
  supplierinvoice_amount decimal(18,2),
  supplierinvoice_date date,
  invoiceuploadedby varchar(64),
  status varchar(32),
  anchorsupplierapprove varchar(32),
  anchorsupplierapproval_date datetime,
  anchorsupplierapproveremark varchar(1024),
  buyerapprove varchar(32),
  buyerapprovaldate datetime,
  buyerapproveremark varchar(1024),
  institution_flag char(1),
  disbursementflag char(1),
  destination varchar(256),
  dispatched varchar(256),
  termsofdelivery varchar(1024),
  created_by varchar(64),
  created_date datetime
);

create table if not exists asm_trn_tanchorsupplierinstitutionquery (
  invoiceapproval_gid varchar(64),
  status char(1)
);

create table if not exists bsb_mst_tanchorsupplier (
  anchorsupplier_gid varchar(64) primary key,
  anchorsupplier_code varchar(64),
  lgltrade_name varchar(256)
);

create table if not exists bsb_mst_tinstitution (
  institution_gid varchar(64) primary key,
  lgltrade_name varchar(256),
  status varchar(32)
);

create table if not exists bsb_mst_tanchorsuppliertagbuyer (
  anchorsupplier2tag_gid varchar(64) primary key,
  anchorsupplier_gid varchar(64),
  buyer_gid varchar(64),
  buyer_name varchar(256),
  institution_gid varchar(64),
  contact_type varchar(32),
  sub_limit decimal(18,2),
  status varchar(32)
);

create table if not exists bsb_mst_tcontact (
  contact_gid varchar(64) primary key,
  contact_type varchar(32),
  lgltrade_name varchar(256),
  first_name varchar(128),
  middle_name varchar(128),
  last_name varchar(128),
  contact_person_name varchar(256),
  mobile_no varchar(32),
  address1 varchar(256),
  address2 varchar(256),
  city varchar(128),
  state varchar(128),
  country_name varchar(128),
  postal_code varchar(16)
);

create table if not exists bsb_mst_tcontact2address (
  contact_gid varchar(64),
  address_type varchar(64),
  address1 varchar(256),
  address2 varchar(256),
  city varchar(128),
  state varchar(128),
  country_name varchar(128),
  postal_code varchar(16),
  Taluk varchar(128),
  LandMark varchar(256),
  District varchar(128),
  latitude varchar(32),
  longitude varchar(32)
);

create table if not exists bsb_mst_tcontact2mobileno (
  contact_gid varchar(64),
  mobile_no varchar(32)
);

create table if not exists ins_trn_disbursementdetailsforbuyer (
  institution_gid varchar(64),
  anchorsupplier_gid varchar(64),
  buyer_gid varchar(64),
  disbursement_amount decimal(18,2)
);

create table if not exists ins_trn_trepaymentdetailsforbuyer (
  institution_gid varchar(64),
  anchorsupplier_gid varchar(64),
  buyer_gid varchar(64),
  principleamount decimal(18,2)
);

create table if not exists adm_mst_tactualbuyermodule (
  module_gid varchar(64) primary key,
  module_name varchar(256),
  sref varchar(256),
  menu_level varchar(8),
  module_gid_parent varchar(64),
  display_order int
);

create table if not exists adm_mst_ttoken (
  token varchar(128) primary key,
  buyer_gid varchar(64),
  anchorsupplier_gid varchar(64)
);
